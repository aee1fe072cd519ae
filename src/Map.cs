/*
 * Shows the level map: a paged scroll of level buttons, 50 per page, each page with a chapter
 * progress header and a pagination dot, plus life, experience, event and rate-badge indicators.
 * Start builds every page and button once and fills the btns dictionary keyed by level number. It
 * then calls active, which runs again each time the map returns to focus: it refreshes counters,
 * queues a time-based offer and restyles only the buttons near the last completed level and the
 * event levels. setInfoInBtn is the single routine that styles a button from saved progress, and
 * every call shares the one highlight image activLevelImg. Update runs every frame to count down
 * the event, regenerate lives from the saved timestamp, refresh stage timers and open an offer
 * window when one falls due.
 */
using UnityEngine;
using System.Collections.Generic; 
using GameSparks.Api.Requests; 
using GameSparks.Api.Responses; 
using UnityEngine.Advertisements;
using UnityEngine.UI; 
using System;

/// <summary>
/// A Window that is also the scroll's delegate; Start registers it with scroll.setDelegate before
/// any page is added.
/// </summary>
public class Map : Window, IScrollDelegate {
    public Scroll scroll; 
    public Text wordsStudiedLabel; 
    public Text studiedLabel; 
    public Text wordsLabel; 
    public Text levelLabel; 
    public Text levelValueLabel; 
    public Text lifeValueLabel; 
    public Image lifePlusImg; 
    public Image lifeUnlessImg; 
    public Text lifeLabel; 
    public Text nextLifeLabel; 
    public Text nextLifeValueLabel; 
    public Image eventImg; 
    public Text eventNameLabel; 
    public Text eventTimeLabel; 
    public Image levelProgressFiller; 
    public Image lifeProgressFiller; 

    /// <summary>
    /// One highlight image shared by every button; setInfoInBtn moves it behind whichever unlocked,
    /// unplayed level it styles last, so at most one button shows it at a time.
    /// </summary>
    private Image activLevelImg; 
    public Image rateBage; 
    public Image pagination; 
    /// <summary>
    /// UTC moment from which the next life is counted; loaded from Saves in active and reset
    /// together with the saved value whenever Update grants lives.
    /// </summary>
    private DateTime lastLifeGet;
    private bool isDraging;
    /// <summary>
    /// Current task event from Saves, or null; setInfoInBtn reads it to decide the event icon, so
    /// active assigns it before restyling the event buttons.
    /// </summary>
    private EventItem eventItem;
    /// <summary>
    /// Level buttons keyed by 1-based level number, filled once in Start; setPage and active look
    /// buttons up here.
    /// </summary>
    Dictionary<int, Button> btns=new Dictionary<int, Button>(); 
    /// <summary>
    /// One dot per page; the list index equals the zero-based page number.
    /// </summary>
    private List<Image> paginationPoints=new List<Image>(); 

    /// <summary>
    /// Widgets of one chapter header: the fill bar and the marker moved along it.
    /// </summary>
    public class ChapterProgressInfo {
        public  Image progress;
        public Image progressPointer;
    }

    /// <summary>
    /// Index equals page number, which setChapterInfo uses as the chapter number.
    /// </summary>
    private List<ChapterProgressInfo> chaptersProgressInfo=new List<ChapterProgressInfo>(); 
    private List<LevelTimerInfo> timers = new List<LevelTimerInfo>();

    /// <summary>
    /// Countdown for a level with a stage timer; lastTime is the saved completion time and
    /// stageTime is in minutes, as Update multiplies it by 60.
    /// </summary>
    struct LevelTimerInfo
    {
        public Text timerLabel;
        public int levelNumber;
        public System.DateTime lastTime;
        public int stageTime;
    }

    /// <summary>
    /// Creates a text label as a child of the level button, 70 units above its center, and
    /// registers it so Update can count down from the level's last completion time plus stageTime
    /// minutes.
    /// </summary>
    void AddStageTimer(int levelNumber, GameObject lb, int stageTime)
    {
        GameObject blabelObj = new GameObject();
        blabelObj.transform.SetParent(lb.gameObject.transform, false);
        Text blabel = blabelObj.AddComponent<Text>();
        blabel.text = string.Empty;
        blabel.fontSize = 20;
        blabel.alignment = TextAnchor.MiddleCenter;
       
        blabel.font = (Font)Resources.GetBuiltinResource (typeof(Font), "Arial.ttf");
        blabel.rectTransform.anchoredPosition = new Vector2(0, 70);
        blabel.rectTransform.sizeDelta = new Vector2(100, 30);
        LevelTimerInfo lti=new LevelTimerInfo();
        lti.lastTime = Saves.instance.getLastLevelCompliteTime(levelNumber);
        lti.levelNumber = levelNumber;
        lti.timerLabel = blabel;
        lti.stageTime = stageTime;
        timers.Add(lti);
    }
    /// <summary>
    /// Enables only the buttons of the given zero-based page and lights its dot. Page p covers
    /// levels p*50+1 through (p+1)*50, so page 1 enables levels 51 to 100; buttons on other pages
    /// become non-interactable and stop catching raycasts.
    /// </summary>
    public void setPage(int _curentPage)
    {
        foreach (var i in btns)
        {
            i.Value.interactable = ((i.Key > _curentPage * 50) && (i.Key <= (_curentPage + 1) * 50));
            i.Value.image.raycastTarget = i.Value.interactable;//ios : если убрать, не кликается событие старта уровня.
        }
        for (int i = 0; i < paginationPoints.Count; i++)
        {
            if (_curentPage == i)
            {
                paginationPoints[i].sprite = WinManager.instance.sprites["pagenationPointOn"];
            }
            else
            {
                paginationPoints[i].sprite = WinManager.instance.sprites["pagenationPointOff"];
            }
        }
    }

    /// <summary>
    /// Restyles one button from saved state. Unlocked and played (non-empty progress) gets the
    /// color of its last result's time zone and, for a stage, the completed badge. Unlocked and
    /// unplayed gets the shared highlight and, for a stage, a hidden number with a fixed dark
    /// color. Locked hides the number. Every tenth level is a group, with extra labels set further
    /// down.
    /// </summary>
    void setInfoInBtn(int levelNumber, Button lbButton)
    {
        Level level = ConfigManager.instance.levels[levelNumber];
        // Removing listeners first keeps repeated calls from stacking several LevelStartClick
        // handlers on one button.
        lbButton.onClick.RemoveAllListeners();
        lbButton.onClick.AddListener(() => LevelStartClick(levelNumber));
        Text levelNumberLabel = lbButton.transform.FindChild("levelNumber").GetComponent<Text>();
        Image bgImage = lbButton.GetComponent<Image>();
        bgImage.rectTransform.localScale = new Vector3(1, 1, 1);
        Image stateIconImage = lbButton.transform.FindChild("stateIcon").GetComponent<Image>();
        // Level 1 is treated as unlocked whatever the condition returns.
        if (QuestionSireesManager.SatisfiedConditionForLevel(levelNumber) || levelNumber == 1)
        {
            List<int> progressArry = Saves.instance.getLevelProgress(levelNumber);
            if ((levelNumber % 10) != 0)
            {
                levelNumberLabel.gameObject.SetActive(true);
            }
            if (progressArry.Count > 0)
            {
                ColorBlock cb = lbButton.colors;
                // The last entry of the progress list decides the color, applied to the normal,
                // highlighted and disabled states so the button looks the same when it is
                // off-page.
                cb.normalColor = QuestionSireesManager.getColorForTimeZone(progressArry[progressArry.Count - 1]);
                cb.highlightedColor = QuestionSireesManager.getColorForTimeZone(progressArry[progressArry.Count - 1]);
                cb.disabledColor = QuestionSireesManager.getColorForTimeZone(progressArry[progressArry.Count - 1]);
                lbButton.colors = cb;
                if ((levelNumber % 10) != 0)//stage
                {
                    stateIconImage.sprite = WinManager.instance.sprites["complitedBage"];
                    stateIconImage.gameObject.SetActive(true);
                }
            }
            else
            {
                // Moving the shared highlight into the button's parent at the button's position,
                // then to sibling index 0, draws it behind all buttons of that page.
                activLevelImg.transform.SetParent(bgImage.transform.parent, false);
                activLevelImg.rectTransform.anchoredPosition = bgImage.rectTransform.anchoredPosition;
                activLevelImg.transform.SetSiblingIndex(0);
                if ((levelNumber % 10) != 0)//stage
                {
                    levelNumberLabel.gameObject.SetActive(false);
                    ColorBlock cb = lbButton.colors;
                    cb.normalColor = new Color(33.0f / 255.0f, 49.0f / 255.0f, 96.0f / 255.0f);
                    cb.highlightedColor = new Color(33.0f / 255.0f, 49.0f / 255.0f, 96.0f / 255.0f);
                    cb.disabledColor = new Color(33.0f / 255.0f, 49.0f / 255.0f, 96.0f / 255.0f);
                    lbButton.colors = cb;
                }
                stateIconImage.gameObject.SetActive(false);
            }
        }
        else
        {
            levelNumberLabel.gameObject.SetActive(false);
        }

        // Group levels show how many questions of this level's difficulty are learned, against a
        // fixed 100.
        if (levelNumber % 10 == 0)//group
        {
            Text percentLabel = lbButton.transform.FindChild("groupPercent").GetComponent<Text>();
            Text progressLabel = lbButton.transform.FindChild("groupProgress").GetComponent<Text>();
            int countLearned = Saves.instance.getCountLearnedQuestionsWithDif(level.questions_difficulty);
            progressLabel.text = countLearned.ToString() + "/100";
            percentLabel.text = countLearned.ToString();
        }

        // The icon shows if any level of the current event equals this one and is not yet
        // completed; with no current event it is hidden.
        bool isEvent = false;
        if (eventItem != null)
        {
            for (int i = 0; i < eventItem.levelNumbers.Length; i++)
            {
                if (eventItem.levelNumbers[i] == levelNumber && !eventItem.levelComplited[i])
                {
                    isEvent = true;
                }
            }
        }
       
        if (!isEvent)
        {
            lbButton.transform.FindChild("eventIcon").gameObject.SetActive(false);
        }
        else
        {
            lbButton.transform.FindChild("eventIcon").gameObject.SetActive(true);
        }
        

    }

    /// <summary>
    /// Sums learned questions over the five difficulties of a chapter, 5*chNum+1 to 5*chNum+5, with
    /// 500 as full. E.g. 250 learned gives fill 0.5 and moves the marker to x = 250*6/5 = 300, so a
    /// full chapter puts it at 600.
    /// </summary>
    void setChapterInfo(int chNum)
    {
        ChapterProgressInfo cpi = chaptersProgressInfo[chNum];
        int countLearned = 0;
        countLearned += Saves.instance.getCountLearnedQuestionsWithDif(1 +5*chNum);
        countLearned += Saves.instance.getCountLearnedQuestionsWithDif(2 +5*chNum);
        countLearned += Saves.instance.getCountLearnedQuestionsWithDif(3 +5*chNum);
        countLearned += Saves.instance.getCountLearnedQuestionsWithDif(4 +5*chNum);
        countLearned += Saves.instance.getCountLearnedQuestionsWithDif(5 +5*chNum);
        cpi.progress.fillAmount = countLearned / 500.0f;

        cpi.progressPointer.rectTransform.anchoredPosition = new Vector2(countLearned * 6.0f/5.0f, 0f);
    }

    /// <summary>
    /// Builds the whole map once: pages and chapter headers, then every level button, then
    /// localized labels, and last active for the first refresh. active must come after the button
    /// loop because it looks buttons up in btns.
    /// </summary>
    public override void Start () {
        scroll.setDelegate(this);
        // Page width; each page is also sized pageStep wide and 1350 high.
        scroll.pageStep = 660;
        GameObject lbPrefab = WinManager.instance.getPrefab("Prefabs/LevelButton");
        GameObject cpPrefab = WinManager.instance.getPrefab("Prefabs/chapterProgress");
        GameObject activLevelObj = new GameObject();
        activLevelImg=activLevelObj.AddComponent<Image>();
        Vector2 activLevelSizeDelta=lbPrefab.GetComponent<Image>().rectTransform.sizeDelta;
        // The highlight is 10 units larger than a level button in each dimension so it frames the
        // button, and it is anchored at the top center of its parent.
        activLevelImg.rectTransform.sizeDelta = new Vector2(activLevelSizeDelta.x + 10, activLevelSizeDelta.y + 10);
        activLevelImg.rectTransform.anchorMax=new Vector2(0.5f, 1);
        activLevelImg.rectTransform.anchorMin = new Vector2(0.5f, 1);
        // Integer division with 50 levels per page, e.g. 150 levels give 3 pages.
        int countPages = ConfigManager.instance.levels.Count / 50;
        for (int p = 0; p < countPages; p++)
        {
            GameObject cont = new GameObject();
            scroll.AddPage(cont);
           
            scroll.setPageSize(new Vector2(scroll.pageStep, 1350f), p);
            GameObject chPrefab = GameObject.Instantiate(cpPrefab);
            // Each page gets a chapter header on the top layer; its widgets are stored by page
            // index so setChapterInfo can update them later.
            scroll.AddTopPage(chPrefab);
            ChapterProgressInfo ci=new ChapterProgressInfo();
            ci.progress=chPrefab.transform.FindChild("progressFiller").GetComponent<Image>();
            ci.progressPointer = chPrefab.transform.FindChild("progressPos").GetComponent<Image>();
            Text chNumLabel = chPrefab.transform.FindChild("chapterName").GetComponent<Text>();
            chNumLabel.text = Localization.localize("str_chapter" + (p + 1));
            Text chWordsCountLabel = chPrefab.transform.FindChild("wordsCount").GetComponent<Text>();
            chWordsCountLabel.text = "500";
            chaptersProgressInfo.Add(ci);
            setChapterInfo(p);
            //pagination
            GameObject pagIcon=new GameObject();
            pagIcon.transform.SetParent(pagination.transform,false);
            Image pagIconImg = pagIcon.AddComponent<Image>();
            pagIconImg.sprite = WinManager.instance.sprites["pagenationPointOn"];
            // Dots sit 40 apart, centered on the pagination bar: with 3 pages, p = 0, 1, 2 gives x
            // = -40, 0, 40. Each is drawn at half its sprite's size.
            pagIconImg.rectTransform.anchoredPosition= new Vector2((p+0.5f-countPages/2f)*40, 0);
            pagIconImg.rectTransform.sizeDelta= new Vector2(pagIconImg.sprite.rect.width / 2, pagIconImg.sprite.rect.height / 2);
            paginationPoints.Add(pagIconImg);
        }
        // btns is still empty here, so this call only switches the first dot on and the rest off.
        setPage(0);

        for (int i = 0; i < ConfigManager.instance.levels.Count; i++)
        {
            int levelNumber = i + 1;
            // Zero-based index i is level i+1 and lies on page i/50.
            int scrollPage = i / 50;

            GameObject lb = GameObject.Instantiate(lbPrefab);
            lb.name = "item" + i;
            scroll.AddInToPage(lb, scrollPage);
            Button lbButton = lb.GetComponent<Button>();
            Image lbImage = lb.GetComponent<Image>();
            // Five columns 120 apart centered on x = 0, ten rows per page starting 100 below the
            // top. E.g. i = 57 is on page 1, column 2, row 11-10 = 1, giving (0, -1.5*120-100) =
            // (0, -280).
            Vector2 pos = new Vector2((i % 5 - 2) * 120, -((i / 5 - scrollPage * 10) + 0.5f) * 120 - 100);
            lbImage.rectTransform.anchoredPosition = pos;


            btns.Add(levelNumber, lbButton);
            Text levelNumberLabel = lb.transform.FindChild("levelNumber").GetComponent<Text>();
            levelNumberLabel.text = levelNumber.ToString();
            Text groupPercentLabel = lb.transform.FindChild("groupPercent").GetComponent<Text>();
            Text groupProgressLabel = lb.transform.FindChild("groupProgress").GetComponent<Text>();
            Image groupStageImg = lb.transform.FindChild("stateIcon").GetComponent<Image>();
            // Default layout: stages show their number and state icon; every tenth level is a
            // group showing percent and progress labels in a dark color. setInfoInBtn then adjusts
            // this from progress.
            if ((levelNumber) % 10 != 0)//not Group
            {
                groupPercentLabel.gameObject.SetActive(false);
                groupProgressLabel.gameObject.SetActive(false);
                groupStageImg.gameObject.SetActive(true);
                levelNumberLabel.gameObject.SetActive(true);
            }
            else
            {
                groupPercentLabel.gameObject.SetActive(true);
                groupProgressLabel.gameObject.SetActive(true);
                ColorBlock cb = lbButton.colors;
                cb.normalColor = new Color(33.0f / 255.0f, 49.0f / 255.0f, 96.0f / 255.0f);
                cb.highlightedColor = new Color(33.0f / 255.0f, 49.0f / 255.0f, 96.0f / 255.0f);
                lbButton.colors = cb;
                groupStageImg.gameObject.SetActive(false);
                levelNumberLabel.gameObject.SetActive(false);
            }
            setInfoInBtn(levelNumber, lbButton);
            // Only levels whose configured stage_timer is positive get a countdown label.
            if (ConfigManager.instance.levels[levelNumber].stage_timer > 0)
            {
                AddStageTimer(levelNumber, lb, ConfigManager.instance.levels[levelNumber].stage_timer);
            }
        }
        lifeLabel.text = Localization.localize("str_lifes");
        studiedLabel.text=Localization.localize("str_learned");
        wordsLabel.text = Localization.localize("str_words");
        levelLabel.text = Localization.localize("str_level");
        nextLifeLabel.text = Localization.localize("str_nextLifeIn");
        eventNameLabel.text = Localization.localize("str_mission");

        active();
        base.Start(); 
    }
    /// <summary>
    /// Called when the map leaves focus; stops the background music that active starts.
    /// </summary>
    public override void dontActive() {
        SoundManager.instanse.stopBackSound();
    }
    /// <summary>
    /// Refreshes the map each time it becomes the current window: music, rate badge, at most one
    /// timed offer, life and experience counters, the event panel, and the buttons most likely to
    /// have changed.
    /// </summary>
    public override void active()
    {
        Debug.Log("ENGFL Map::active 1");
        SoundManager.instanse.startBackSound();

        rateBage.gameObject.SetActive(false);
        // gameTime is compared with values in seconds. The first show needs over 5 minutes of game
        // time; after n shows it needs over n days, e.g. n = 2 needs over 172800 seconds. Once the
        // rate button has been clicked, the badge stays hidden.
        if (!Saves.instance.getRateMeClicked())
        {
            if (Saves.instance.getCountShowRateMeBage() == 0 && LoadAppMediator.instance.gameTime > 5*60)
            {
                rateBage.gameObject.SetActive(true);
                Analitycs.senEvent("Rateme_badge_showed", string.Empty, string.Empty);
            }
            else if (Saves.instance.getCountShowRateMeBage() > 0 && LoadAppMediator.instance.gameTime > (Saves.instance.getCountShowRateMeBage() * 24 * 60 * 60))
            {
                rateBage.gameObject.SetActive(true);
                Analitycs.senEvent("Rateme_badge_showed", string.Empty, string.Empty);
            }

        }
        Debug.Log("ENGFL Map::active 2");
        // The back-to-map offer is queued first; a timed offer below drops it and takes its place.
        EventManager.instance.setOfferEvent(eOfferEventType.event_back_to_map);
        // The else-if chain runs from the highest threshold down, so each call fires at most one
        // timed offer, the largest one not yet done, and marks it done so it is not offered again.
        // E.g. at 25 minutes with none done, the 20-minute offer fires now, and the 15, 10 and
        // 5-minute ones on later calls.
        if (LoadAppMediator.instance.gameTime > (60 * 60 * 2) && !Saves.instance.isOfferEventComplited(eOfferEventType.event_120_minutes))
        {
            EventManager.instance.dropOfferEvents();
            EventManager.instance.setOfferEvent(eOfferEventType.event_120_minutes);
            Saves.instance.setOfferEventComplited(eOfferEventType.event_120_minutes);
        }
        else if (LoadAppMediator.instance.gameTime > (60 * 60 * 1.5f) && !Saves.instance.isOfferEventComplited(eOfferEventType.event_90_minutes))
        {
            EventManager.instance.dropOfferEvents();
            EventManager.instance.setOfferEvent(eOfferEventType.event_90_minutes);
            Saves.instance.setOfferEventComplited(eOfferEventType.event_90_minutes);
        }
        else if (LoadAppMediator.instance.gameTime > (60 * 60 * 1) && !Saves.instance.isOfferEventComplited(eOfferEventType.event_60_minutes))
        {
            EventManager.instance.dropOfferEvents();
            EventManager.instance.setOfferEvent(eOfferEventType.event_60_minutes);
            Saves.instance.setOfferEventComplited(eOfferEventType.event_60_minutes);
        }
        else if (LoadAppMediator.instance.gameTime > (60 * 30) && !Saves.instance.isOfferEventComplited(eOfferEventType.event_30_minutes))
        {
            EventManager.instance.dropOfferEvents();
            EventManager.instance.setOfferEvent(eOfferEventType.event_30_minutes);
            Saves.instance.setOfferEventComplited(eOfferEventType.event_30_minutes);
        }
        else if (LoadAppMediator.instance.gameTime > (60 * 20) && !Saves.instance.isOfferEventComplited(eOfferEventType.event_20_minutes))
        {
            EventManager.instance.dropOfferEvents();
            EventManager.instance.setOfferEvent(eOfferEventType.event_20_minutes);
            Saves.instance.setOfferEventComplited(eOfferEventType.event_20_minutes);
        }
        else if (LoadAppMediator.instance.gameTime > (60 * 15) && !Saves.instance.isOfferEventComplited(eOfferEventType.event_15_minutes))
        {
            EventManager.instance.dropOfferEvents();
            EventManager.instance.setOfferEvent(eOfferEventType.event_15_minutes);
            Saves.instance.setOfferEventComplited(eOfferEventType.event_15_minutes);
        }
        else if (LoadAppMediator.instance.gameTime > (60 * 10) && !Saves.instance.isOfferEventComplited(eOfferEventType.event_10_minutes))
        {
            EventManager.instance.dropOfferEvents();
            EventManager.instance.setOfferEvent(eOfferEventType.event_10_minutes);
            Saves.instance.setOfferEventComplited(eOfferEventType.event_10_minutes);
        }
        else if (LoadAppMediator.instance.gameTime > (60 * 5) && !Saves.instance.isOfferEventComplited(eOfferEventType.event_5_minutes))
        {
            EventManager.instance.dropOfferEvents();
            EventManager.instance.setOfferEvent(eOfferEventType.event_5_minutes);
            Saves.instance.setOfferEventComplited(eOfferEventType.event_5_minutes);
        }
        // Unlimited lives replace the counter, the plus icon and the caption with the unlimited
        // icon.
        if (Saves.instance.getUnlimLifes())
        {
            lifeValueLabel.gameObject.SetActive(false);
            lifePlusImg.gameObject.SetActive(false);
            lifeUnlessImg.gameObject.SetActive(true);
            lifeLabel.gameObject.SetActive(false);
        }

        // Update counts life regeneration from this saved time.
        lastLifeGet = Saves.instance.getGetLifeTime();

        wordsStudiedLabel.text = Saves.instance.getWordsLearned().ToString();
        levelValueLabel.text = Saves.instance.getLevel().ToString();
        setLife();
        Debug.Log("ENGFL Map::active 3");
        // Experience is shown as a fraction of the amount required for the next level.
        levelProgressFiller.fillAmount = (float)Saves.instance.getExperiense() / (float)ConfigManager.getExperienseForLevel(Saves.instance.getLevel()+1);
        EventManager.instance.setMapOpened();
        // Assigned before any button is restyled, as setInfoInBtn reads it for the event icon.
        eventItem = Saves.instance.getCurrentEventInfoForType("task_event",false, false);
        if (eventItem != null)
        {
            eventImg.gameObject.SetActive(true);
            eventNameLabel.gameObject.SetActive(true);
            eventTimeLabel.gameObject.SetActive(true);
        }
        else
        {
            eventImg.gameObject.SetActive(false);
            eventNameLabel.gameObject.SetActive(false);
            eventTimeLabel.gameObject.SetActive(false);
        }

        Debug.Log("ENGFL Map::active 4");
        // The first five levels of the highest-priority task event are restyled so their event
        // icons match the current state.
        EventItem eventHighestPriority = Saves.instance.getCurrentEventInfoForType("task_event", true, false);
        if (eventItem != null)
        {
            setInfoInBtn(eventHighestPriority.levelNumbers[0], btns[eventHighestPriority.levelNumbers[0]]);
            setInfoInBtn(eventHighestPriority.levelNumbers[1], btns[eventHighestPriority.levelNumbers[1]]);
            setInfoInBtn(eventHighestPriority.levelNumbers[2], btns[eventHighestPriority.levelNumbers[2]]);
            setInfoInBtn(eventHighestPriority.levelNumbers[3], btns[eventHighestPriority.levelNumbers[3]]);
            setInfoInBtn(eventHighestPriority.levelNumbers[4], btns[eventHighestPriority.levelNumbers[4]]);
        }

        // Only the last completed level, its two neighbors and the group level closing its block
        // of ten are restyled; other buttons keep their earlier styling.
        int lastComplitedLevel = Saves.instance.getLastComplitedLevel();
        // Refreshes only the chapter that holds the last completed level, 50 levels per chapter:
        // levels 1-50 are chapter 0.
        setChapterInfo((lastComplitedLevel - 1) / 50);
        Debug.Log("ENGFL Map::active 5");
        // ContainsKey skips numbers with no button, such as 0 or one past the last level.
        if (btns.ContainsKey(lastComplitedLevel - 1))
        {
            setInfoInBtn(lastComplitedLevel - 1, btns[lastComplitedLevel - 1]);
        }
        if (btns.ContainsKey(lastComplitedLevel))
        {
            setInfoInBtn(lastComplitedLevel, btns[lastComplitedLevel]);
        }
        if (btns.ContainsKey(lastComplitedLevel+ 1))
        {
            setInfoInBtn(lastComplitedLevel + 1, btns[lastComplitedLevel + 1]);
        }
        // Rounds up to the group level ending the block of ten: L = 23 gives 30, and L = 30 gives
        // 30.
        int stage = (((lastComplitedLevel - 1) / 10) + 1) * 10;
        if (btns.ContainsKey(stage))
        {
            setInfoInBtn(stage, btns[stage]);
        }

        Debug.Log("ENGFL Map::active 6");
    }

    /// <summary>
    /// Shows lives as current/max with a matching fill; the next-life caption is hidden at the
    /// maximum because no countdown runs then.
    /// </summary>
    void setLife()
    {
        if (Saves.instance.getLife() >= Saves.instance.getMaxLife())
        {
            nextLifeValueLabel.text = string.Empty;
            nextLifeLabel.gameObject.SetActive(false);
        }
        else
        {
            nextLifeLabel.gameObject.SetActive(true);
        }
        lifeValueLabel.text = Saves.instance.getLife().ToString() + "/" + Saves.instance.getMaxLife().ToString();
        lifeProgressFiller.fillAmount = (float)Saves.instance.getLife() / (float)Saves.instance.getMaxLife();
    }

    /// <summary>
    /// Per-frame refresh of the event countdown, life regeneration, stage timers and due offers.
    /// </summary>
    public override void Update() {
        base.Update();

        List<EventItem> activEvents = Saves.instance.getActiveEventsInfo();
        if (activEvents.Count > 0)
        {
            if (eventImg.gameObject.activeSelf)
            {
                // Remaining seconds = start of the first active event plus its duration in minutes
                // minus now. At zero the panel hides, and since this check needs the panel
                // visible, it stays hidden until active shows it again.
                double timeDiff = activEvents[0].startTime.AddMinutes(activEvents[0].event_duration).Subtract(DateTime.UtcNow).TotalSeconds;
                if (timeDiff > 0)
                {
                    eventTimeLabel.text = Utils.secondsToHMS(timeDiff, true, true, true);
                }
                else
                {
                    eventImg.gameObject.SetActive(false);
                    eventNameLabel.gameObject.SetActive(false);
                    eventTimeLabel.gameObject.SetActive(false);
                }

            }
        }

        // Lives regenerate only below the maximum.
        if (Saves.instance.getLife() < Saves.instance.getMaxLife())
        {
            DateTime currentTime = DateTime.UtcNow;
            // Whole intervals elapsed since lastLifeGet; e.g. with 600 seconds per life and 1500
            // seconds elapsed, two lives are added and the clock restarts from now.
            int lifes = (int)((currentTime - lastLifeGet).TotalSeconds / ConfigManager.getSecondsToNextLife());
            if (lifes > 0)
            {
                Saves.instance.addLife(lifes);
                // addLife can pass the maximum, so the total is clamped back to it.
                if (Saves.instance.getLife() >= Saves.instance.getMaxLife())
                {
                    Saves.instance.setLife(Saves.instance.getMaxLife());
                }
                setLife();
                // Both the field and the saved time are reset, so the count carries across
                // restarts.
                lastLifeGet = DateTime.UtcNow;
                Saves.instance.setGetLifeTime(DateTime.UtcNow);
            }
            else
            {
                // Seconds to the next life: lastLifeGet plus the interval minus now, e.g. 600 -
                // 420 elapsed = 180.
                double diff = (lastLifeGet - DateTime.UtcNow).TotalSeconds + ConfigManager.getSecondsToNextLife();
                nextLifeValueLabel.text = Utils.secondsToHMS(diff, true, true, true);
            }
        }

        for (int i = 0; i < timers.Count; i++)
        {
            LevelTimerInfo lti = timers[i];
            // Remaining = last completion time plus stageTime minutes minus now; an expired timer
            // shows an empty label.
            double curDiff = (lti.lastTime - DateTime.UtcNow).TotalSeconds + lti.stageTime*60;
            if (curDiff > 0)
            {
                lti.timerLabel.text = Utils.secondsToHMS(curDiff, true, true, true);
            }
            else
            {
                lti.timerLabel.text = string.Empty ;
            }
        }

        // timeStepForOfferEvents returns an offer when one is due; the offer window is pushed,
        // then pending offer events are dropped.
        OfferItem offer = EventManager.instance.timeStepForOfferEvents();
        if (offer != null)
        {
            OfferWin ow=WinManager.instance.PushWin(WinType.WinTypeOffer, 0).GetComponent<OfferWin>();
            ow.setOffer(offer.offer_id, true);
            EventManager.instance.dropOfferEvents();
        }
    }

    /// <summary>
    /// Handler that setInfoInBtn wires to every button. A locked level opens the condition popup
    /// for it. An unlocked one starts a question session if at least one life remains, otherwise it
    /// opens the not-enough-life popup asking for 1. Pending offer events are dropped first either
    /// way.
    /// </summary>
    public void LevelStartClick(int levelNumber)
    {
        EventManager.instance.dropOfferEvents();
        if (QuestionSireesManager.SatisfiedConditionForLevel(levelNumber))
        {
            if (Saves.instance.getLife() > 0)
            {
                // The session for this level is started before the first question is requested.
                QuestionSireesManager.instance.StartSession(levelNumber);
                QuestionSireesManager.instance.NextQuestion();
            }
            else
            {
                GameObject dialogPrefab = WinManager.instance.getPrefab("Prefabs/Popups/NotEnoughLifeWin");
                GameObject dialog = GameObject.Instantiate(dialogPrefab);
                addPopup(dialog.GetComponent<Image>(), eTranslation.TranslationBottom);
                dialog.GetComponent<NotEnoughLifeWin>().SetNeededLifes(1);
            }
        }
        else
        {
            GameObject dialogPrefab = WinManager.instance.getPrefab("Prefabs/Popups/levelCondition");
            GameObject dialog = GameObject.Instantiate(dialogPrefab);
            addPopup(dialog.GetComponent<Image>(), eTranslation.TranslationBottom);
            dialog.GetComponent<LevelCondition>().SetLevel(levelNumber);
        }
        SoundManager.instanse.clickSound();

        


    }

    /// <summary>
    /// Opens the event task window only while some event is active; pending offers are dropped
    /// first.
    /// </summary>
    public void eventInfoClicked()
    {
        EventManager.instance.dropOfferEvents();
        List<EventItem> activEvents = Saves.instance.getActiveEventsInfo();
        if(activEvents.Count>0)
        {
             WinManager.instance.PushWin(WinType.WinTypeEventTask, 0);
        }
        SoundManager.instanse.clickSound();
    }

    /// <summary>
    /// Opens the shop window with a click sound.
    /// </summary>
    public void shopClicked(string s) {
        WinManager.instance.PushWin(WinType.WinTypeShop, 0);
        SoundManager.instanse.clickSound();
    }

    /// <summary>
    /// Opens the rate-me popup sliding in from the bottom.
    /// </summary>
    public void rateBtnClicked()
    {
        GameObject dialogPrefab = WinManager.instance.getPrefab("Prefabs/Popups/RaitMePopup");
        GameObject dialog = GameObject.Instantiate(dialogPrefab);
        addPopup(dialog.GetComponent<Image>(), eTranslation.TranslationBottom);
        SoundManager.instanse.clickSound();
    }

    /// <summary>
    /// Opens the settings popup sliding in from the bottom.
    /// </summary>
    public void settingsBtnClicked()
    {
        GameObject dialogPrefab = WinManager.instance.getPrefab("Prefabs/Popups/SettingsPopup");
        GameObject dialog = GameObject.Instantiate(dialogPrefab);
        addPopup(dialog.GetComponent<Image>(), eTranslation.TranslationBottom);
        SoundManager.instanse.clickSound();
    }
}
