/*
 * A multiple-choice quiz window. SetQuestion builds the answers from the current question plus up
 * to three other random questions, trims them to the configured count, shuffles them and fills the
 * variant buttons. Three hint buttons ("hide two", "refresh", "skip") each use up one shop item
 * through Saves, then call setTipsState again to refresh the counts and button states. Every click
 * handler acts only while windowFSM is in WinStateWork. An answer is judged by
 * QuestionSireesManager.setAnswer, which also receives the shared isUsedHint flag.
 */
using GameSparks.Core;
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class FirstTypeQuiz : QuizWin
{
    /// <summary>
    /// These three arrays are parallel by index: entry i of each holds the text, button and
    /// background image of one variant. The code indexes entries 0–3 directly, so each array needs
    /// four entries.
    /// </summary>
    public Text[] variantTexts;
    public Button[] variantBtns;
    public Image[] variantBtnsImgs;
    public Text hideTwoLabel;
    public Text refreshLabel;
    public Text skipLabel;
    public Text hideTwoCountLabel;
    public Text refreshCountLabel;
    public Text skipCountLabel;
    public Button hideTwoBtn;
    public Button refrashBtn;
    public Button skipBtn;

    /// <summary>
    /// Set to true by every hint handler and passed to setAnswer. This class never resets it, so it
    /// stays true after a refresh.
    /// </summary>
    bool isUsedHint;
    public override void Start()
    {
        base.Start();
        hideTwoLabel.text = Localization.localize("str_tip_hide_two");
        refreshLabel.text = Localization.localize("str_tip_refresh");
        skipLabel.text = Localization.localize("str_tip_skip");
        setTipsState();
    }

    /// <summary>
    /// For each tip item, shows the owned count and passes the button to dontActiveBtn when the
    /// item is missing, its count is below 1, or the button's enabled flag is already false. This
    /// method never re-activates a button.
    /// </summary>
    private void setTipsState()
    {
        Dictionary<string, ShopItem> shopList = Saves.instance.getShopItems();

        if (shopList.ContainsKey("item_tip_skip"))
        {
            skipCountLabel.text = shopList["item_tip_skip"].item_number.ToString();
            if (shopList["item_tip_skip"].item_number < 1 || !skipBtn.enabled)
            {
                dontActiveBtn(skipBtn);
            }
        }
        else
        {
            // An item with no shop entry is shown as a count of "0" and its button is deactivated.
            skipCountLabel.text = "0";
            dontActiveBtn(skipBtn);
        }

        if (shopList.ContainsKey("item_tip_refresh"))
        {
            refreshCountLabel.text = shopList["item_tip_refresh"].item_number.ToString();
            if (shopList["item_tip_refresh"].item_number < 1 || !refrashBtn.enabled)
            {
                dontActiveBtn(refrashBtn);
            }
        }
        else
        {
            refreshCountLabel.text = "0";
            dontActiveBtn(refrashBtn);
        }

        if (shopList.ContainsKey("item_tip_hide_two"))
        {
            hideTwoCountLabel.text = shopList["item_tip_hide_two"].item_number.ToString();
            if (shopList["item_tip_hide_two"].item_number < 1 || !hideTwoBtn.enabled)
            {
                dontActiveBtn(hideTwoBtn);
            }
        }
        else
        {
            hideTwoCountLabel.text = "0";
            dontActiveBtn(hideTwoBtn);
        }
    }

    /// <summary>
    /// Each getRandomQuestion call receives every question picked so far, so the distractors are
    /// drawn while excluding the current question and the earlier picks. Answers use the
    /// question_ru or question_en text, depending on isRuToEn.
    /// </summary>
    public override void SetQuestion(Question question)
    {
        base.SetQuestion(question);
        // случайные варианты
        List<Question> exceptionQuestions = new List<Question>();
        exceptionQuestions.Add(question);
        Question question1 = ConfigManager.instance.getRandomQuestion(exceptionQuestions);
        exceptionQuestions.Add(question1);
        Question question2 = ConfigManager.instance.getRandomQuestion(exceptionQuestions);
        exceptionQuestions.Add(question2);
        Question question3 = ConfigManager.instance.getRandomQuestion(exceptionQuestions);

        List<string> answers;
        if (QuestionSireesManager.instance.isRuToEn)
            answers = new List<string> { currentQuestion.question_ru, question1.question_ru, question2.question_ru, question3.question_ru };
        else
            answers = new List<string> { currentQuestion.question_en, question1.question_en, question2.question_en, question3.question_en };

        // сокращаем до нужного количества ответов
        while (answers.Count > QuestionSireesManager.instance.answersCount)
        {
            // Entries are removed from the end, and the correct answer sits at index 0, so it
            // survives the trim. For example, answersCount 2 keeps the current question and
            // question1.
            answers.RemoveAt(answers.Count - 1);
        }

        // перемешиваем

        System.Random rand = new System.Random();

        // Each pass moves the first element to a random index in [0, Count). Count is read before
        // RemoveAt, so the largest index equals the shortened length, which inserts at the end.
        // Example: [A,B,C,D] with a roll of 3 becomes [B,C,D,A].
        for (int i = 0; i < answers.Count; i++)
        {
            int otherElementId = rand.Next(answers.Count);
            string buff = answers[0];
            answers.RemoveAt(0);
            answers.Insert(otherElementId, buff);
        }
        // устанавливаем в кнопки

        variantTexts[0].text = answers[0];
        variantTexts[1].text = answers[1];
        // Buttons 3 and 4 are deactivated when there are only two or three answers.
        if (answers.Count > 2)
        {
            variantTexts[2].text = answers[2];
        }
        else
        {
            variantBtns[2].gameObject.SetActive(false);
        }
        if (answers.Count > 3)
        {
            variantTexts[3].text = answers[3];
        }
        else
        {
            variantBtns[3].gameObject.SetActive(false);
        }

        // "Hide two" stays available only when all four variants are shown.
        if (answers.Count < 4) dontActiveBtn(hideTwoBtn);

    }

    /// <summary>
    /// Colours the chosen button red. It then finds the correct button by comparing each displayed
    /// text with the current question's text in the active direction, and colours that one green.
    /// </summary>
    private void wrong(int choisenBtnId)
    {
        isWin = false;
        variantBtnsImgs[choisenBtnId].color = new Color(0.98039216f, 0, 0);
        for (int i = 0; i < variantBtns.Length; i++)
        {
            if (QuestionSireesManager.instance.isRuToEn)
            {
                if (variantTexts[i].text.Equals(currentQuestion.question_ru))
                {
                    variantBtnsImgs[i].color = new Color(0.58039216f, 0.80392158f, 0.13725491f);
                }
            }
            else
            {
                if (variantTexts[i].text.Equals(currentQuestion.question_en))
                {
                    variantBtnsImgs[i].color = new Color(0.58039216f, 0.80392158f, 0.13725491f);
                }
            }
        }
    }

    private void right(int choisenBtnId)
    {
        isWin = true;
        variantBtnsImgs[choisenBtnId].color = new Color(0.58039216f, 0.80392158f, 0.13725491f);
    }

    /// <summary>
    /// choisenBtnId is the variant index, 0–3. After the answer is judged, all four answer buttons
    /// and the hint buttons are disabled, and the FSM moves to WinStateVariantClicked. From then
    /// on, later clicks return early because of the state check.
    /// </summary>
    public void answerBtnClick(int choisenBtnId)
    {
        if (windowFSM.GetState() != Window.eWinState.WinStateWork)
        {
            return;
        }
        if (QuestionSireesManager.instance.setAnswer(currentQuestion.questionId, variantTexts[choisenBtnId].text, QuestionSireesManager.instance.isRuToEn, time, isUsedHint, false))
        {
            right(choisenBtnId);
        }
        else
        {
            wrong(choisenBtnId);
        }
        variantBtns[0].interactable = false;
        variantBtns[1].interactable = false;
        variantBtns[2].interactable = false;
        variantBtns[3].interactable = false;
        dontActiveBtn(hideTwoBtn);
        dontActiveBtn(refrashBtn);
        dontActiveBtn(skipBtn);
        windowFSM.Advance(Window.eWinState.WinStateVariantClicked);
        SoundManager.instanse.clickSound();
    }

    /// <summary>
    /// Collects every variant button whose text differs from the correct answer (three when four
    /// are shown), shuffles them the same way as SetQuestion, and deactivates the first two.
    /// Example: correct at index 2 gives [0,1,3], and a shuffle to [3,0,1] hides 3 and 0.
    /// </summary>
    public void HideTwoClick()
    {
        if (windowFSM.GetState() != Window.eWinState.WinStateWork)
        {
            return;
        }
        dontActiveBtn(hideTwoBtn);
        // Passing -1 to addShopItem uses up one item. setTipsState then shows the new count.
        Saves.instance.addShopItem(Saves.instance.getShopItems()["item_tip_hide_two"], -1);
        setTipsState();
        isUsedHint = true;
        List<Button> twoButtons = new List<Button>();
        for (int i = 0; i < variantBtns.Length; i++)
        {
            if (!variantTexts[i].text.Equals(QuestionSireesManager.instance.isRuToEn ? currentQuestion.question_ru : currentQuestion.question_en))
            {
                twoButtons.Add(variantBtns[i]);
            }
        }

        System.Random rand = new System.Random();

        for (int i = 0; i < twoButtons.Count; i++)
        {
            int otherElementId = rand.Next(twoButtons.Count);
            Button buff = twoButtons[0];
            twoButtons.RemoveAt(0);
            twoButtons.Insert(otherElementId, buff);
        }
        twoButtons[0].gameObject.SetActive(false);
        twoButtons[1].gameObject.SetActive(false);
        SoundManager.instanse.clickSound();
    }

    public void RefreshBtnClicked()
    {
        if (windowFSM.GetState() != Window.eWinState.WinStateWork)
        {
            return;
        }
        // After the item is used up, setTipsState deactivates the refresh button once the count
        // reaches 0. SetQuestion below may also deactivate "hide two" for the new question.
        Saves.instance.addShopItem(Saves.instance.getShopItems()["item_tip_refresh"], -1);
        setTipsState();
        isUsedHint = true;
        // Loads a different question into the same window; hint state carries over, and the answers
        // hidden by "Hide two" are shown again for the new question.
        for (int i = 0; i < variantBtns.Length; i++) variantBtns[i].gameObject.SetActive(true);
        SetQuestion(QuestionSireesManager.instance.getQuestion(1));
        SoundManager.instanse.clickSound();
    }

    /// <summary>
    /// Skipping does not call setAnswer. It records the elapsed time through setTime and
    /// addAnswerTime(time, false), then moves to the next question.
    /// </summary>
    public void SkipBtnClicked()
    {
        if (windowFSM.GetState() != Window.eWinState.WinStateWork)
        {
            return;
        }
        SoundManager.instanse.clickSound();
        Saves.instance.addShopItem(Saves.instance.getShopItems()["item_tip_skip"], -1);
        setTipsState();
        isUsedHint = true;
        QuestionSireesManager.instance.setTime(time);
        QuestionSireesManager.instance.addAnswerTime(time, false);
        QuestionSireesManager.instance.NextQuestion();
    }
}
