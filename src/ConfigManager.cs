/*
 * Loads the game's JSON configuration (map levels, offers, shop items, user levels, questions,
 * events and numeric constants) into in-memory tables and answers lookups on them. ConfigManager
 * is a singleton created on first access to instance. On creation it asks SocialManager, for each
 * config name, for the server's modification time, and it downloads only configs newer than the
 * time kept in PlayerPrefs, storing the raw text and queuing the name. LoadConfigs parses every
 * config from PlayerPrefs, or from the bundled Resources/Configs asset when nothing is stored, and
 * ReloadNewConfigs later re-parses only the queued ones. EventItem holds one event's settings plus
 * its five chosen levels and round-trips through a dictionary for saving.
 */
using System.Collections.Generic;
using System;
using System.Text;
using System.Globalization;
using UnityEngine;
using MiniJSON;

public class ConfigManager
{
    /// <summary>
    /// Shared by both question pickers; getOfferForEvent and EventItem.Start create their own
    /// Random instead.
    /// </summary>
    private System.Random rnd = new System.Random();
    /// <summary>
    /// Keyed by inapp_id. getShopItemForId looks up here directly, while the item_id searches scan
    /// every value.
    /// </summary>
    private Dictionary<string, ShopItem> shopItems = new Dictionary<string, ShopItem>();
    private Dictionary<string, OfferItem> offerItems = new Dictionary<string, OfferItem>();
    /// <summary>
    /// Keyed by the Base64 id built in loadQuestionsConfig. questionsByDif and questionsByCategory
    /// hold the same Question objects grouped for filtering, and all three are cleared and refilled
    /// together.
    /// </summary>
    private Dictionary<string, Question> questions = new Dictionary<string, Question>();
    private Dictionary<int, List<Question>> questionsByDif = new Dictionary<int, List<Question>>();
    private Dictionary<string, List<Question>> questionsByCategory = new Dictionary<string, List<Question>>();
    /// <summary>
    /// Keyed by the integer parsed from each entry's key in the map config's "levels" object, not
    /// by stage_number.
    /// </summary>
    public Dictionary<int, Level> levels = new Dictionary<int, Level>();
    /// <summary>
    /// Values are kept as float; the int getters truncate them with a cast.
    /// </summary>
    private Dictionary<string, float> constants = new Dictionary<string, float>();
    /// <summary>
    /// Keyed by the "level" field. getLevelInfoWithBonus expects the keys to run from 1 to Count
    /// with none missing.
    /// </summary>
    private Dictionary<int, UserLevel> userLevel = new Dictionary<int, UserLevel>();
    private List<EventItem> eventItems = new List<EventItem>();

    /// <summary>
    /// Names of configs whose new text has been stored but not yet parsed. A name can appear twice
    /// if it downloads twice before ReloadNewConfigs empties the list.
    /// </summary>
    private List<string> configsForUpdate = new List<string>();

    /// <summary>
    /// When isCanLoad is false the download check is deferred by subscribing to loadConfigsDel, so
    /// no download starts until that delegate fires.
    /// </summary>
    public ConfigManager()
    {
        if (SocialManager.instance.isCanLoad)
        {
            updateConfigs();
        }
        else
        {
            SocialManager.loadConfigsDel += updateConfigs;
        }
    }

    private static ConfigManager _instance = null;
    public static void createInstance()
    {
        _instance = new ConfigManager();
    }
    /// <summary>
    /// Creating the manager only starts the download checks. LoadConfigs or StartUnit must still
    /// run before the tables hold data, and until then the constant getters throw
    /// KeyNotFoundException.
    /// </summary>
    public static ConfigManager instance
    {
        get
        {
            if (_instance == null)
                createInstance();
            return _instance;
        }
    }

    #region loadConfigs

    /// <summary>
    /// Each call is independent and completes through its own callback, so configs can finish
    /// downloading in any order.
    /// </summary>
    private void updateConfigs()
    {
        updateConfig("map_config");
        updateConfig("offer_config");
        updateConfig("Shop_config");
        updateConfig("user_config");
        updateConfig("Questions");
        updateConfig("event_config");
        updateConfig("constant_config");
    }

    private void updateConfig(string confName)
    {
        // The outer callback gets the config's name, its server modification time and a download
        // link; the download itself happens in the inner callback.
        SocialManager.instance.updateConfig(confName, delegate (string configType, DateTime modifTime, string link)
        {
            // The saved time is parsed with the same "d/M/yyyy HH:mm:ss" pattern that the download
            // below writes and that the default in getConfigModifTime uses. If any of the three changes
            // alone, ParseExact throws inside the callback.
            DateTime savedDate = DateTime.ParseExact(getConfigModifTime(configType), "d/M/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            // Only a strictly newer server time triggers a download; an equal or older time leaves
            // the stored text as it is. On first run, the default in getConfigModifTime makes any
            // later server time count as newer.
            int result = DateTime.Compare(modifTime, savedDate);
            if (result > 0)
            {
                Analitycs.senEvent("Config_download_started", "configType", configType);
                WebLoader.instanse.loadConfig(link, delegate (string configStr)
                {
                    // Only the raw string is stored here, with its time once it has arrived, and the
                    // name is queued. Nothing is parsed until LoadConfigs or ReloadNewConfigs runs the
                    // matching loader.
                    setConfigModifTime(configType, string.Format(CultureInfo.InvariantCulture, "{0:d/M/yyyy HH:mm:ss}", modifTime));
                    setConfigStr(configType, configStr);
                    configsForUpdate.Add(configType);
                    Analitycs.senEvent("Config_download_finished", "configType", configType);
                });
            }
        });
    }

    /// <summary>
    /// Runs the full parse of every config.
    /// </summary>
    public void StartUnit()
    {
        LoadConfigs();
    }

    /// <summary>
    /// Each loader clears its own table before refilling it, so calling this again replaces data
    /// rather than merging it.
    /// </summary>
    public void LoadConfigs()
    {
        
        loadConstants();
        loadUserLevels();
        loadQuestionsConfig();
        loadLevelsConfig();
        loadShopItems();
        loadOfferItems();
        loadEventItems();
    }

    /// <summary>
    /// Only configs downloaded since the last call are re-parsed, and every other table keeps its
    /// contents. A name matching no branch is only logged. The queue is emptied after the loop, so
    /// if a loader throws, every name stays queued for the next call, including ones already
    /// processed.
    /// </summary>
    public void ReloadNewConfigs()
    {
        foreach (string conf in configsForUpdate)
        {
            if (conf.Equals("map_config"))
            {
                loadLevelsConfig();
            }
            else if (conf.Equals("offer_config"))
            {
                loadOfferItems();
            }
            else if (conf.Equals("Shop_config"))
            {
                loadShopItems();
            }
            else if (conf.Equals("constant_config"))
            {
                loadConstants();
            }
            else if (conf.Equals("user_config"))
            {
                loadUserLevels();
            }
            else if (conf.Equals("Questions"))
            {
                loadQuestionsConfig();
            }
            else if (conf.Equals("event_config"))
            {
                loadEventItems();
            }
            Debug.Log(conf);
        }
        configsForUpdate.Clear();
    }

    /// <summary>
    /// The key is "ConfigSave" plus the config name.
    /// </summary>
    private string getConfigModifTime(string type)
    {
        return PlayerPrefs.GetString("ConfigSave" + type, "01/01/1970 00:00:00");
    }

    public static void setConfigModifTime(string type, string time)
    {
        PlayerPrefs.SetString("ConfigSave" + type, time);
    }

    /// <summary>
    /// Returns the empty string when nothing was downloaded, and each loader takes that as the
    /// signal to use the bundled asset.
    /// </summary>
    private string getConfigStr(string type)
    {
        return PlayerPrefs.GetString("ConfigStr" + type, string.Empty);
    }

    public static void setConfigStr(string type, string str)
    {
        PlayerPrefs.SetString("ConfigStr" + type, str);
    }

    /// <summary>
    /// Each loader follows this shape: clear the table, read the stored text, fall back to
    /// Resources/Configs/&lt;name&gt; when it is empty, deserialize with MiniJSON, then cast.
    /// Stored text that is not valid JSON makes Deserialize return null and the next line throws,
    /// because the fallback is only used for empty text. A missing key throws KeyNotFoundException,
    /// and a value of the wrong JSON type throws InvalidCastException.
    /// </summary>
    private void loadOfferItems()
    {
        offerItems.Clear();
        string json = getConfigStr("offer_config");
        if (json.Length < 1)
        {
            TextAsset textJ = (TextAsset)Resources.Load("Configs/offer_config");
            json = textJ.text;
        }
        Dictionary<string, object> dict = Json.Deserialize(json) as Dictionary<string, object>;
        List<object> offerItemsDict = (List<object>)dict["offerItems"];

        foreach (object obi in offerItemsDict)
        {
            Dictionary<string, object> ofDict = (Dictionary<string, object>)obi;
            OfferItem sin = new OfferItem();

            sin.offer_id = (string)ofDict["offer_id"];
            sin.offer_name = (string)ofDict["offer_name"];
            sin.inapp_id = (string)ofDict["inapp_id"];
            sin.icon = (string)ofDict["icon"];

            sin.item1 = (string)ofDict["item1"];
            sin.item1_badge = (string)ofDict["item1_badge"];
            // MiniJSON returns whole numbers as long, so every integer field is unboxed as long
            // before it is narrowed to int.
            sin.item1_number = (int)(long)ofDict["item1_number"];
            sin.item2 = (string)ofDict["item2"];
            sin.item2_badge = (string)ofDict["item2_badge"];
            sin.item2_number = (int)(long)ofDict["item2_number"];

            sin.item3 = (string)ofDict["item3"];
            sin.item3_badge = (string)ofDict["item3_badge"];
            sin.item3_number = (int)(long)ofDict["item3_number"];
            sin.item4 = (string)ofDict["item4"];
            sin.item4_badge = (string)ofDict["item4_badge"];
            sin.item4_number = (int)(long)ofDict["item4_number"];

            sin.item5 = (string)ofDict["item5"];
            sin.item5_badge = (string)ofDict["item5_badge"];
            sin.item5_number = (int)(long)ofDict["item5_number"];
            sin.item6 = (string)ofDict["item6"];
            sin.item6_badge = (string)ofDict["item6_badge"];
            sin.item6_number = (int)(long)ofDict["item6_number"];

            // Three event and chance pairs. getOfferForEvent treats each chance as a percentage
            // and compares it with a roll from 0 to 99.
            sin.setEvent((string)ofDict["event1_id"], (int)(long)ofDict["offer_chance1"],
                (string)ofDict["event2_id"], (int)(long)ofDict["offer_chance2"],
                (string)ofDict["event3_id"], (int)(long)ofDict["offer_chance3"]);

            // A repeated offer_id makes Add throw, which leaves only the offers added before it in
            // the table.
            offerItems.Add(sin.offer_id, sin);
        }
    }

    private void loadShopItems()
    {
        shopItems.Clear();
        string json = getConfigStr("Shop_config");
        if (json.Length < 1)
        {
            TextAsset textJ = (TextAsset)Resources.Load("Configs/Shop_config");
            json = textJ.text;
        }
        Dictionary<string, object> dict = Json.Deserialize(json) as Dictionary<string, object>;
        List<object> shopItemsDict = (List<object>)dict["shopItems"];
        foreach (object obi in shopItemsDict)
        {
            Dictionary<string, object> shDict = (Dictionary<string, object>)obi;
            // ShopItem builds itself from the dictionary. Two items that share an inapp_id make
            // Add throw.
            ShopItem sin = ShopItem.fromDict(shDict);
            shopItems.Add(sin.inapp_id, sin);
        }

    }

    private void loadConstants()
    {
        constants.Clear();
        string json = getConfigStr("constant_config");
        if (json.Length < 1)
        {
            TextAsset textJ = (TextAsset)Resources.Load("Configs/constant_config");
            json = textJ.text;
        }
        Dictionary<string, object> dict = Json.Deserialize(json) as Dictionary<string, object>;
        Dictionary<string, object> levelInfo = (Dictionary<string, object>)dict["constants"];
        
        foreach (KeyValuePair<string, object> kvp in levelInfo)
        {
            // Each value is unboxed as double, so a constant must be written with a decimal point.
            // MiniJSON returns 5 as a long and the cast throws, while 5.0 loads as 5f.
            constants.Add(kvp.Key, (float)(double)kvp.Value);
        }
    }

    private void loadUserLevels()
    {
        userLevel.Clear();
        string json = getConfigStr("user_config");
        if (json.Length < 1)
        {
            TextAsset textJ = (TextAsset)Resources.Load("Configs/user_config");
            json = textJ.text;
        }
        Dictionary<string, object> dict = Json.Deserialize(json) as Dictionary<string, object>;
        List<object> userLevelList = (List<object>)dict["userLevel"];

        foreach (object obi in userLevelList)
        {
            Dictionary<string, object> ulDict = (Dictionary<string, object>)obi;
            UserLevel ul = new UserLevel();
            ul.level = (int)(long)ulDict["level"];
            ul.experiense = (int)(long)ulDict["experiense"];
            ul.level_bonus = (string)ulDict["level_bonus"];
            // A repeated level number makes Add throw.
            userLevel.Add(ul.level, ul);
        }
    }

    private void loadEventItems()
    {
        eventItems.Clear();
        string json = getConfigStr("event_config");
        if (json.Length < 1)
        {
            TextAsset textJ = (TextAsset)Resources.Load("Configs/event_config");
            json = textJ.text;
        }
        Dictionary<string, object> dict = Json.Deserialize(json) as Dictionary<string, object>;
        List<object> eventList = (List<object>)dict["events"];

        foreach (object obi in eventList)
        {
            Dictionary<string, object> evDict = (Dictionary<string, object>)obi;
            EventItem ei = new EventItem();
            // setId also maps the id to typeId, so one event_id missing from EventItem's table
            // stops the whole load.
            ei.setId((string)evDict["event_id"]);
            ei.event_type = (string)evDict["event_type"];
            ei.event_condition = (int)(long)evDict["event_condition"];
            ei.event_duration = (int)(long)evDict["event_duration"];
            ei.event_turn = (int)(long)evDict["event_turn"];
            ei.event_icon = (string)evDict["event_icon"];
            ei.event_gift = (string)evDict["event_gift"];
            eventItems.Add(ei);
        }
    }

    /// <summary>
    /// Clears all three question indexes first, then refills them from one config in a single pass.
    /// </summary>
    private void loadQuestionsConfig()
    {
        Debug.Log("loadQuestionsConfig");
        questions.Clear();
        questionsByDif.Clear();
        questionsByCategory.Clear();
        string json = getConfigStr("Questions");
        if (json.Length < 1)
        {
            TextAsset textJ = (TextAsset)Resources.Load("Configs/Questions");
            json = textJ.text;
        }
        Dictionary<string, object> dict = Json.Deserialize(json) as Dictionary<string, object>;
        List<object> questionsInfo = (List<object>)dict["questions"];

        foreach (object obi in questionsInfo)
        {
            Dictionary<string, object> item = (Dictionary<string, object>)obi;
            Question q = new Question();
            q.question_en = (string)item["question_en"];
            q.question_ru = (string)item["question_ru"];
            q.answer = (int)(long)item["answer"];
            q.var1 = (int)(long)item["var1"];
            q.var2 = (int)(long)item["var2"];
            q.var3 = (int)(long)item["var3"];
            q.category_id = (string)item["category_id"];
            q.difficulty = (int)(long)item["difficulty"];
            // The id is derived from the content rather than read from the config: the UTF-8 bytes
            // of both texts, the category and the three numbers, concatenated and Base64-encoded.
            // Right-answer counts from Saves are matched by this id, so editing any of these
            // fields gives the question a new id that no longer matches its counts. Two questions
            // with identical content make Add throw.
            byte[] bytes = Encoding.UTF8.GetBytes(q.question_en + q.question_ru + q.category_id + q.var1 + q.var2 + q.var3);
            q.questionId = Convert.ToBase64String(bytes);
            questions.Add(q.questionId, q);
            // A list is created the first time a difficulty or category is seen, so only values
            // that occur in the config become keys.
            if (!questionsByDif.ContainsKey(q.difficulty))
                questionsByDif.Add(q.difficulty, new List<Question>());
            questionsByDif[q.difficulty].Add(q);

            if (!questionsByCategory.ContainsKey(q.category_id))
                questionsByCategory.Add(q.category_id, new List<Question>());
            questionsByCategory[q.category_id].Add(q);
        }
    }

    private void loadLevelsConfig()
    {
        levels.Clear();
        string json = getConfigStr("map_config");
        if (json.Length < 1)
        {
            TextAsset textJ = (TextAsset)Resources.Load("Configs/map_config");
            json = textJ.text;
        }
        Dictionary<string, object> dict = Json.Deserialize(json) as Dictionary<string, object>;
        Dictionary<string, object> levelsDict = (Dictionary<string, object>)dict["levels"];
        foreach (KeyValuePair<string, object> kvp in levelsDict)
        {
            Dictionary<string, object> itemDict = (Dictionary<string, object>)kvp.Value;
            Level lvl = new Level();
            // The level is added before its fields are filled, so an exception from a later field
            // leaves a partly filled level in the table. Each key must parse as an int.
            levels.Add(int.Parse(kvp.Key), lvl);
            lvl.stage_number                = (int)(long)itemDict["stage_number"];
            lvl.task                        = new Task((string)itemDict["stage_task"], (string)itemDict["stage_task_amount"]);
            lvl.condition                   = new Condition((string)itemDict["open_condition"], (int)(long)itemDict["condition_amount"], (string)itemDict["condition_text"]);
            lvl.greeting_text               = (string)itemDict["greeting_text"];
            lvl.mode_id                     = (int)(long)itemDict["mode_id"];
            lvl.questions_number            = (int)(long)itemDict["questions_number"];
            string difficulties             = (string)itemDict["questions_difficulty"];
            // Only the first entry of a comma-separated list is kept; "2,3" gives
            // questions_difficulty 2.
            string[] diffs = difficulties.Split(new char[] { ',' });
            lvl.questions_difficulty        = int.Parse(diffs[0]);
            lvl.time_sec             = (int)(long)itemDict["time_sec"];
            lvl.category_id                 = (string)itemDict["category_id"];
            lvl.misstakes_number            = (int)(long)itemDict["misstakes_number"];
            lvl.icon_id                     = (string)itemDict["icon_id"];
            lvl.badge_id                    = (string)itemDict["badge_id"];
            lvl.answers_number              = (int)(long)itemDict["answers_number"];
            lvl.stage_gift_id               = (string)itemDict["stage_gift_id"];
            lvl.stage_gift_amount           = (int)(long)itemDict["stage_gift_amount"];
            lvl.stage_xp_koef               = (int)(long)itemDict["stage_xp_koef"];
            lvl.level_koef                  = (int)(long)itemDict["level_koef"];
            lvl.stage_timer                 = (int)(long)itemDict["stage_timer"];
            lvl.first_try_koef              = (int)(long)itemDict["first_try_koef"];
        }
    }
    #endregion

    #region getters

    /// <summary>
    /// Copies every question, drops those in the exclusion list and picks one uniformly. If all are
    /// excluded the list is empty, rnd.Next(0) returns 0, and the indexer throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public Question getRandomQuestion(List<Question> withOutQuesstions)
    {
        List<Question> questionsList = new List<Question>();
        questionsList.AddRange(questions.Values);
        questionsList.RemoveAll((item) => { return withOutQuesstions.Contains(item); });
        return questionsList[rnd.Next(questionsList.Count)];
    }

    /// <summary>
    /// Picks from the questions with exactly this difficulty and category, minus the excluded ones
    /// and minus any that Saves counts as answered right at least three times. A difficulty with no
    /// questions throws KeyNotFoundException at questionsByDif. An empty remaining list throws at
    /// the indexer, as in getRandomQuestion.
    /// </summary>
    public Question getQuestionByCatAndDif(string category, int difficulty, List<Question> withOutQuesstions)
    {
        Dictionary<string, int> rightAnswerCount = Saves.instance.getQuestionRightAnswers();
        List<Question> endedQuestions = new List<Question>();
        List<Question> questionsList = new List<Question>();
        for (int i = 0; i < questionsByDif[difficulty].Count; i++)
        {
            if (questionsByDif[difficulty][i].category_id.Equals(category))
                questionsList.Add(questionsByDif[difficulty][i]);
        }
        questionsList.RemoveAll((item) => { return withOutQuesstions.Contains(item); });
        foreach(Question q in questionsList)
        {
            if (rightAnswerCount.ContainsKey(q.questionId))
            {
                // The cut-off here is the fixed value 3; it does not read rightAnswersToLearn.
                if (rightAnswerCount[q.questionId] >= 3)
                    endedQuestions.Add(q);
            }
        }
        questionsList.RemoveAll((item) => { return endedQuestions.Contains(item); });
        return questionsList[rnd.Next(questionsList.Count)];
    }

    /// <summary>
    /// Returns null for an unknown id instead of throwing.
    /// </summary>
    public OfferItem getOfferItemForId(string id)
    {
        if (!instance.offerItems.ContainsKey(id))
            return null;
        return offerItems[id];
    }

    /// <summary>
    /// Searches linearly by item_id and returns the first match in dictionary enumeration order,
    /// since several shop items can share an item_id. An empty id returns null; a null id throws at
    /// Length.
    /// </summary>
    public ShopItem getShopItemForItem(string id)
    {
        if (id.Length == 0)
        {
            return null;
        }
        foreach (KeyValuePair<string, ShopItem> kvp in shopItems)
        {
            if (kvp.Value.item_id.Equals(id))
            {
                return kvp.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// Looks up by inapp_id, the dictionary key, unlike getShopItemForItem.
    /// </summary>
    public ShopItem getShopItemForId(string id)
    {
        if (id.Length == 0)
        {
            return null;
        }
        if (!instance.shopItems.ContainsKey(id))
            return null;
        return shopItems[id];
    }

    /// <summary>
    /// Returns a new list, so callers can change it without touching the table.
    /// </summary>
    public List<ShopItem> getAllShopItems()
    {
        List<ShopItem> items = new List<ShopItem>();
        foreach (KeyValuePair<string, ShopItem> kvp in shopItems)
        {
            items.Add(kvp.Value);
        }
        return items;
    }

    /// <summary>
    /// Returns a new list, empty when no item has this item_type.
    /// </summary>
    public List<ShopItem> getShopItemsForType(string type)
    {
        List<ShopItem> items = new List<ShopItem>();
        foreach (KeyValuePair<string, ShopItem> kvp in shopItems)
        {
            if (kvp.Value.item_type.Equals(type))
            {
                items.Add(kvp.Value);
            }
        }
        return items;
    }

    public List<ShopItem> getShopItemsForItemId(string itemId)
    {
        List<ShopItem> items = new List<ShopItem>();
        foreach (KeyValuePair<string, ShopItem> kvp in shopItems)
        {
            if (kvp.Value.item_id.Equals(itemId))
            {
                items.Add(kvp.Value);
            }
        }
        return items;
    }

    /// <summary>
    /// Matches on event_type, not on the event id.
    /// </summary>
    public List<EventItem> getEventItemsForType(string type)
    {
        List<EventItem> items = new List<EventItem>();
        foreach (EventItem ei in eventItems)
        {
            if (ei.event_type.Equals(type))
            {
                items.Add(ei);
            }
        }
        return items;
    }

    /// <summary>
    /// Throws KeyNotFoundException for an unknown id, unlike the offer and shop getters, which
    /// return null.
    /// </summary>
    public Question getQuestionById(string questionId)
    {
        return questions[questionId];
    }

    /// <summary>
    /// A level absent from the user config gets the fixed value 100500 instead of a lookup failure.
    /// </summary>
    public static int getExperienseForLevel(int level)
    {
        if (!instance.userLevel.ContainsKey(level))
            return 100500;
        return instance.userLevel[level].experiense;
    }

    public static UserLevel getInfoForLevel(int level)
    {
        if (!instance.userLevel.ContainsKey(level))
            return null;
        return instance.userLevel[level];
    }

    /// <summary>
    /// Walks keys 1 to Count in order, so a gap in the level numbering makes the indexer throw. For
    /// three levels it reads 1, 2 and 3 and keeps those with a non-empty level_bonus.
    /// </summary>
    public static List<UserLevel> getLevelInfoWithBonus()
    {
        List<UserLevel> list = new List<UserLevel>();
        for (int i = 0; i < instance.userLevel.Count; i++)
        {
            if (instance.userLevel[i + 1].level_bonus.Length > 0)
                list.Add(instance.userLevel[i + 1]);
        }

        return list;
    }

    /// <summary>
    /// The slots are checked in order, and the first slot whose event matches and whose roll passes
    /// adds the offer, so each offer is added at most once. A slot whose event matches but whose
    /// roll fails falls through to the next slot. With chance 30, rolls 0 to 29 pass, 30 times in
    /// 100. One qualifying offer is then picked uniformly, or null is returned if none qualify.
    /// </summary>
    public static OfferItem getOfferForEvent(eOfferEventType et)
    {
        List<OfferItem> list = new List<OfferItem>();
        System.Random rnd = new System.Random();
        foreach (KeyValuePair<string, OfferItem> kvp in instance.offerItems)
        {
            if (kvp.Value.event1_id == et && rnd.Next(0, 100) < kvp.Value.offer_chance1)
                list.Add(kvp.Value);
            else if (kvp.Value.event2_id == et && rnd.Next(0, 100) < kvp.Value.offer_chance2)
                list.Add(kvp.Value);
            else if (kvp.Value.event3_id == et && rnd.Next(0, 100) < kvp.Value.offer_chance3)
                list.Add(kvp.Value);
        }
        if (list.Count > 0)
        {
            return list[rnd.Next(0, list.Count)];
        }
        return null;
    }

    public static int getSecondsToNextEnergy()
    {
        // A non-null result is treated as the energy buff being active.
        EventItem et = Saves.instance.getCurrentEventInfoForId(eEventItemType.event_buff_energy, false, false);
        if (et != null)
            return (int)instance.constants["energy_timer_m"] * 60 / 2;
        return (int)instance.constants["energy_timer_m"] * 60;
    }

    public static int getStartMaxEnergy()
    {
        return (int)instance.constants["start_energy"];
    }

    public static int getStartMaxLife()
    {
        return (int)instance.constants["start_lifes"];
    }

    /// <summary>
    /// Same rule as energy: lifes_timer_m 10 gives 600 seconds, or 300 while the life buff event is
    /// current.
    /// </summary>
    public static int getSecondsToNextLife()
    {
        EventItem et = Saves.instance.getCurrentEventInfoForId(eEventItemType.event_buff_life, false, false);
        if (et != null)
            return (int)instance.constants["lifes_timer_m"] * 60 / 2;
        return (int)instance.constants["lifes_timer_m"] * 60;
    }

    public static int getCountLifesForLevelUp()
    {
        return (int)instance.constants["lifes_for_level_up"];
    }

    /// <summary>
    /// A fixed value; it does not read the constants table.
    /// </summary>
    public static float getUseHintKoef()
    {
        return 0.5f;
    }

    /// <summary>
    /// These plain getters have no default, so a constant missing from the config throws
    /// KeyNotFoundException.
    /// </summary>
    public static int getCellsNumber()
    {
        return (int)instance.constants["cells_number"];
    }

    public static int getTurnsNumber()
    {
        return (int)instance.constants["turns_number"];
    }

    public static int getTurnTimeLimit()
    {
        return (int)instance.constants["turn_time_limit"];
    }

    /// <summary>
    /// Any price number without its own key falls back to cells_price_5. For example, priceNumber 8
    /// with no cells_price_8 returns cells_price_5, so that key must exist.
    /// </summary>
    public static int getCellsPrice(int priceNumber)
    {
        if (!instance.constants.ContainsKey("cells_price_" + priceNumber))
            return (int)instance.constants["cells_price_5"];
        return (int)instance.constants["cells_price_" + priceNumber];
    }

    public static int getMainCellPrice()
    {
        return (int)instance.constants["main_cell_price"];
    }

    public static int getQuestionsNumber()
    {
        return (int)instance.constants["questions_number"];
    }

    public static int getMainCellQuestions()
    {
        return (int)instance.constants["main_cell_questions"];
    }

    public static int getTaskEventFirstApearTime()
    {
        return (int)instance.constants["task_event_first_apear_time"];
    }

    public static int getBuffEventFirstApearTime()
    {
        return (int)instance.constants["buff_event_first_apear_time"];
    }

    public static int getTaskEventApearTime()
    {
        if (!instance.constants.ContainsKey("task_event_apear_time"))
            return 1440; //1 day, if it isn't in config
        return (int)instance.constants["task_event_apear_time"];
    }

    public static int getBuffEventApearTime()
    {
        if (!instance.constants.ContainsKey("buff_event_apear_time"))
            return 1440; //1 day, if it isn't in config
        return (int)instance.constants["buff_event_apear_time"];
    }

    /// <summary>
    /// Unlike the plain getters, this and the three tip counters return 3 when the key is absent.
    /// </summary>
    public static int rightAnswersToLearn()
    {
        if (!instance.constants.ContainsKey("right_answers_to_learn"))
            return 3;
        return (int)instance.constants["right_answers_to_learn"];
    }

    public static int tipHideTwoStartCount()
    {
        if (!instance.constants.ContainsKey("tip_hide_two_start_count"))
            return 3;
        return (int)instance.constants["tip_hide_two_start_count"];
    }

    public static int tipRefreshStartCount()
    {
        if (!instance.constants.ContainsKey("tip_refresh_start_count"))
            return 3;
        return (int)instance.constants["tip_refresh_start_count"];
    }

    public static int tipSkipStartCount()
    {
        if (!instance.constants.ContainsKey("tip_skip_start_count"))
            return 3;
        return (int)instance.constants["tip_skip_start_count"];
    }
    #endregion
}

/// <summary>
/// Holds one event's config fields and, after Start, the five levels chosen for it along with
/// whether each is completed.
/// </summary>
public class EventItem
{
    /// <summary>
    /// Every event_id in the event config and in saved data must appear here, because setId uses
    /// the indexer.
    /// </summary>
    private static Dictionary<string, eEventItemType> eventTypeStrToEnum = new Dictionary<string, eEventItemType>()
    {
        {"event_buff_xp", eEventItemType.event_buff_xp},
        {"event_buff_difficulty", eEventItemType.event_buff_difficulty},
        {"event_buff_life", eEventItemType.event_buff_life},
        {"event_buff_energy", eEventItemType.event_buff_energy},
        {"event_task_mistake", eEventItemType.event_task_mistake},
        {"event_task_time", eEventItemType.event_task_time},
        {"event_task_difficulty", eEventItemType.event_task_difficulty},
        {"event_task_number", eEventItemType.event_task_number}
    };
    public eEventItemType typeId;
    public bool newEvent = false;
    public DateTime startTime;
    /// <summary>
    /// levelNumbers and levelComplited are parallel arrays: slot i of one describes the same level
    /// as slot i of the other, and each has five entries.
    /// </summary>
    public int[] levelNumbers = new int[5];
    public bool[] levelComplited = new bool[5];
    public string event_id { get; private set; }
    public string event_type { get; set; }
    public int event_condition { get; set; }
    public int event_duration { get; set; }
    public int event_turn { get; set; }
    public string event_icon { get; set; }
    public string event_gift { get; set; }

    /// <summary>
    /// event_id is assigned before the lookup, so an unknown id leaves the new event_id in place
    /// with the old typeId and then throws KeyNotFoundException.
    /// </summary>
    public void setId(string id)
    {
        event_id = id;
        typeId = eventTypeStrToEnum[id];
    }

    /// <summary>
    /// Only the four buff types get their own icon; every task type uses the special mission icon.
    /// </summary>
    public string getIconName()
    {
        switch (typeId)
        {
            case eEventItemType.event_buff_difficulty:
                return "icon_event_difficulty";
            case eEventItemType.event_buff_energy:
                return "icon_event_energy";
            case eEventItemType.event_buff_life:
                return "icon_event_life";
            case eEventItemType.event_buff_xp:
                return "icon_event_xp";
            default:
                return "icon_event_special_mission";
        }
    }

    /// <summary>
    /// Marks the event as new and chooses its five levels. A "buff_event" gets all zeros. Any other
    /// type mixes completed levels with levels beyond the last completed one, with more completed
    /// levels the further the player has got, then sorts them ascending. The completion flags are
    /// reset in both cases.
    /// </summary>
    public void Start(DateTime _startTime)
    {
        startTime = _startTime;
        newEvent = true;
        if (event_type.Equals("buff_event"))
        {
            levelNumbers[0] = 0;
            levelNumbers[1] = 0;
            levelNumbers[2] = 0;
            levelNumbers[3] = 0;
            levelNumbers[4] = 0;
        }
        else
        {
            List<int> list = new List<int>();
            System.Random rnd = new System.Random();
            int lastComplited = Saves.instance.getLastComplitedLevel();
            // With fewer than 5 levels completed: one completed level plus four distinct levels
            // from lastComplited + 1 to 15. With lastComplited 3, the first comes from 1 to 3 and
            // the others from 4 to 15. With 0, rnd.Next(1, 1) returns 1.
            if (lastComplited < 5)
            {
                levelNumbers[0] = rnd.Next(1, lastComplited + 1);
                for (int i = lastComplited + 1; i < 16; i++)
                {
                    list.Add(i);
                }
                for (int i = 1; i < 5; i++)
                {
                    int li = rnd.Next(0, list.Count);
                    levelNumbers[i] = list[li];
                    list.RemoveAt(li);
                }
            }
            else if (lastComplited < 10)
            {
                // With 5 to 9 levels completed: two distinct completed levels, then three distinct
                // levels from lastComplited + 1 to 15. With 7, that is two from 1 to 7 and three
                // from 8 to 15.
                for (int i = 1; i < lastComplited + 1; i++)
                {
                    list.Add(i);
                }
                for (int i = 0; i < 2; i++)
                {
                    int li = rnd.Next(0, list.Count);
                    levelNumbers[i] = list[li];
                    list.RemoveAt(li);
                }
                list.Clear();
                for (int i = lastComplited + 1; i < 16; i++)
                {
                    list.Add(i);
                }
                for (int i = 2; i < 5; i++)
                {
                    int li = rnd.Next(0, list.Count);
                    levelNumbers[i] = list[li];
                    list.RemoveAt(li);
                }
            }
            else
            {
                // With 10 or more completed, a roll above 85 (14 in 100) picks three completed
                // levels, one of the next four and one of the four after those. With 12, those
                // ranges are 13 to 16 and 17 to 20.
                if (rnd.Next(0, 100) > 85)
                {
                    for (int i = 1; i < lastComplited + 1; i++)
                    {
                        list.Add(i);
                    }
                    for (int i = 0; i < 3; i++)
                    {
                        int li = rnd.Next(0, list.Count);
                        levelNumbers[i] = list[li];
                        list.RemoveAt(li);
                    }
                    levelNumbers[3] = rnd.Next(lastComplited + 1, lastComplited + 5);
                    levelNumbers[4] = rnd.Next(lastComplited + 5, lastComplited + 9);
                }
                else if (rnd.Next(0, 100) > 50)
                {
                    // Reached when the first roll fails and a second, separate roll is above 50.
                    // It picks four completed levels and one ahead. rnd.Next(4, 7) gives 4 to 6,
                    // so with 12 the level ahead starts at 13 and reaches at most 15, 16 or 17.
                    for (int i = 1; i < lastComplited + 1; i++)
                    {
                        list.Add(i);
                    }
                    for (int i = 0; i < 4; i++)
                    {
                        int li = rnd.Next(0, list.Count);
                        levelNumbers[i] = list[li];
                        list.RemoveAt(li);
                    }
                    levelNumbers[4] = rnd.Next(lastComplited + 1, lastComplited + rnd.Next(4, 7));
                }
                else
                {
                    // Otherwise all five are distinct completed levels.
                    for (int i = 1; i < lastComplited + 1; i++)
                    {
                        list.Add(i);
                    }
                    for (int i = 0; i < 5; i++)
                    {
                        int li = rnd.Next(0, list.Count);
                        levelNumbers[i] = list[li];
                        list.RemoveAt(li);
                    }
                }
            }
            // Exchange sort into ascending order: 9, 2, 14, 5, 3 becomes 2, 3, 5, 9, 14.
            for (int i = 0; i < 5; i++)
            {
                for (int j = i + 1; j < 5; j++)
                {
                    if (levelNumbers[j] < levelNumbers[i])
                    {
                        int temp = levelNumbers[i];
                        levelNumbers[i] = levelNumbers[j];
                        levelNumbers[j] = temp;
                    }
                }
            }
        }
        levelComplited[0] = false;
        levelComplited[1] = false;
        levelComplited[2] = false;
        levelComplited[3] = false;
        levelComplited[4] = false;
    }

    /// <summary>
    /// Rebuilds an event written by toDictForSave, including its chosen levels and completion
    /// flags; a null dictionary gives null. Integers are unboxed as long, which matches both
    /// MiniJSON output and what toDictForSave stores.
    /// </summary>
    public static EventItem fromDictForSave(Dictionary<string, object> info)
    {
        if (info == null)
            return null;
        EventItem ei = new EventItem();
        ei.event_type = (string)info["event_type"];
        ei.event_condition = (int)(long)info["event_condition"];
        ei.event_duration = (int)(long)info["event_duration"];
        ei.event_turn = (int)(long)info["event_turn"];
        ei.event_icon = (string)info["event_icon"];
        ei.event_gift = (string)info["event_gift"];

        ei.newEvent = (bool)info["newEvent"];
        // Runs after the plain fields, and sets typeId from the saved id.
        ei.setId((string)info["event_id"]);
        // The stored text must match this exact pattern, which toDictForSave writes.
        ei.startTime = DateTime.ParseExact((string)info["startTime"], "d/M/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
        ei.levelNumbers[0] = (int)(long)info["levelNumber1"];
        ei.levelNumbers[1] = (int)(long)info["levelNumber2"];
        ei.levelNumbers[2] = (int)(long)info["levelNumber3"];
        ei.levelNumbers[3] = (int)(long)info["levelNumber4"];
        ei.levelNumbers[4] = (int)(long)info["levelNumber5"];
        ei.levelComplited[0] = (bool)info["levelComplited1"];
        ei.levelComplited[1] = (bool)info["levelComplited2"];
        ei.levelComplited[2] = (bool)info["levelComplited3"];
        ei.levelComplited[3] = (bool)info["levelComplited4"];
        ei.levelComplited[4] = (bool)info["levelComplited5"];

        return ei;
    }

    /// <summary>
    /// Integers are boxed as long so that the (int)(long) unboxing in fromDictForSave works whether
    /// the dictionary passes through JSON or is handed back directly; a boxed int would throw
    /// InvalidCastException there. Key names must stay in step with fromDictForSave.
    /// </summary>
    public Dictionary<string, object> toDictForSave()
    {
        Dictionary<string, object> eiDict = new Dictionary<string, object>();
        eiDict.Add("event_type", event_type);
        eiDict.Add("event_condition", (long)event_condition);
        eiDict.Add("event_duration", (long)event_duration);
        eiDict.Add("event_turn", (long)event_turn);
        eiDict.Add("event_icon", event_icon);
        eiDict.Add("event_gift", event_gift);

        eiDict.Add("event_id", event_id);
        eiDict.Add("newEvent", newEvent);
        // Written with InvariantCulture, as fromDictForSave parses it.
        eiDict.Add("startTime", string.Format(CultureInfo.InvariantCulture, "{0:d/M/yyyy HH:mm:ss}", startTime));
        eiDict.Add("levelNumber1", (long)levelNumbers[0]);
        eiDict.Add("levelNumber2", (long)levelNumbers[1]);
        eiDict.Add("levelNumber3", (long)levelNumbers[2]);
        eiDict.Add("levelNumber4", (long)levelNumbers[3]);
        eiDict.Add("levelNumber5", (long)levelNumbers[4]);
        eiDict.Add("levelComplited1", levelComplited[0]);
        eiDict.Add("levelComplited2", levelComplited[1]);
        eiDict.Add("levelComplited3", levelComplited[2]);
        eiDict.Add("levelComplited4", levelComplited[3]);
        eiDict.Add("levelComplited5", levelComplited[4]);

        return eiDict;
    }
}
