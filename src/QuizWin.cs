/*
 * Question window that counts the session timer down each frame while in the work state.
 * QuestionSireesManager calls SetQuestion and setTime right after pushing it. Its state machine
 * adds clicked, result and lose states to the base Window's states. Running out of time goes
 * straight to the lose popup. A clicked answer waits pauseToResultWin seconds, then shows the
 * correct or fail popup according to isWin.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuizWin : Window {

    public Text questionText;
    public Text timeLabel;
    public Text progressLabel;

    public Image timeProgress;
    public Image timeProgressBack;

    protected Question currentQuestion;
    protected float time;
    protected float maxTime;
    protected bool isWin;
    protected float pauseToResultWin = 0.5f;

    public override void Start() {
        // base.Start creates windowFSM, so it has to run before these transitions are added.
        base.Start();
        windowFSM.AddTransition(eWinState.WinStateWork, eWinState.WinStateVariantClicked, null);
        windowFSM.AddTransition(eWinState.WinStateWork, eWinState.WinStateResultWinShow,
                                new Callback(showResultWin));
        windowFSM.AddTransition(eWinState.WinStateVariantClicked, eWinState.WinStateResultWinShow,
                                new Callback(showResultWin));
        windowFSM.AddTransition(eWinState.WinStateWork, eWinState.WinStateLoseWinShow,
                                new Callback(showLoseWin));
    }

    public virtual void SetQuestion(Question question) {
        currentQuestion = question;
        // Shows question_en when isRuToEn is true; the progress label reads, for example, "3/10".
        questionText.text = QuestionSireesManager.instance.isRuToEn ? currentQuestion.question_en : currentQuestion.question_ru;
        int number = QuestionSireesManager.instance.questionNumber;
        int count = QuestionSireesManager.instance.questionsCount;
        progressLabel.text = number.ToString() + "/" + count.ToString();
    }

    public void setTime(float t) {
        maxTime = QuestionSireesManager.instance.time_sec;
        // A time of 0 means no answer has been timed yet, so the window gets the full time_sec.
        if (t != 0) {
            time = t;
        } else {
            time = maxTime;
        }
    }

    public override void Update() {
        base.Update();
        if (windowFSM.GetState() == eWinState.WinStateWork) {
                timeTick();
        } else if (windowFSM.GetState() == eWinState.WinStateVariantClicked) {
            // Counts down the 0.5 s pause between a clicked answer and the result popup.
            pauseToResultWin -= Time.deltaTime;
            if (pauseToResultWin <= 0) {
                windowFSM.Advance(eWinState.WinStateResultWinShow);
            }
        }
    }

    protected void showResultWin() {
        GameObject obj;
        if (isWin) {
            obj = Instantiate(WinManager.instance.getPrefab("Prefabs/Popups/CorrectPopup")) as GameObject;
            // Shows the expected answer, the same field that setAnswer checks.
            obj.GetComponent<CorrectPopup>().setRightAnswer(QuestionSireesManager.instance.isRuToEn ? currentQuestion.question_ru : currentQuestion.question_en);
        } else {
            if (QuestionSireesManager.instance.mode_id == 0) {
                Analitycs.senEvent("Exam_failed", "stage", QuestionSireesManager.instance.stage_number.ToString());
            } else {
                Analitycs.senEvent("Srage_failed", "stage", QuestionSireesManager.instance.stage_number.ToString());
            }
            Saves.instance.addLife(-1);

            obj = Instantiate(WinManager.instance.getPrefab("Prefabs/Popups/failPopup")) as GameObject;
            // Tells the popup whether the timer had run out.
            obj.GetComponent<failPopup>().setTimeLost(time <= 0);
        }

        addPopup(obj.GetComponent<Image>(), eTranslation.TranslationBottom);
    }

    protected void showLoseWin() {
        GameObject prefab = WinManager.instance.getPrefab("Prefabs/Popups/failPopup");
        GameObject obj = Instantiate(prefab) as GameObject;
        if (!isWin) {
            obj.GetComponent<failPopup>().setTimeLost(time <= 0);
        }
        addPopup(obj.GetComponent<Image>(), eTranslation.TranslationBottom);
    }

    protected void timeTick() {
        time -= Time.deltaTime;
        if (time <= 0) {
            isWin = false;
            Saves.instance.addLife(-1);
            // Leaving the work state stops further ticks, so this branch runs once per question.
            windowFSM.Advance(eWinState.WinStateLoseWinShow);
            if (QuestionSireesManager.instance.mode_id == 0) {
                Analitycs.senEvent("Exam_failed", "stage", QuestionSireesManager.instance.stage_number.ToString());
            } else {
                Analitycs.senEvent("Stage_time_is_up", "stage", QuestionSireesManager.instance.stage_number.ToString());
            }
        } else {
            timeLabel.text = ((int)time).ToString();
            // Example: maxTime 60 with 15 left fills the bar to 0.75, and a time of 14.7 shows as
            // 14.
            timeProgress.fillAmount = (1 - time / maxTime);
        }
    }
}
