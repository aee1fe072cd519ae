/*
 * Runs one quiz session as a singleton. StartSession loads a level from ConfigManager and resets
 * the counters. Each NextQuestion call closes an open QuizWin and pushes a new one until
 * questionsCount questions have been shown, and the call after that runs EndSession, which saves
 * progress, awards experience and pushes the result window. QuizWin reads isRuToEn,
 * questionNumber, questionsCount, time_sec, mode_id and stage_number from here. Answers come back
 * through setAnswer, which stores the time left so the next question resumes from it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Window kinds passed to WinManager.PushWin; values after WinTypeOffer count on from 1, so
/// WinQuestion is 9.
/// </summary>
[Serializable]
public enum WinType {
    WinTypeMap=0,
    WinTypeOffer=1,
    WinTypeTask,
    WinTypeLevelUp,
    WinTypeShop,
    WinTypeResult,
    WinTypeEventTask,
    WinTypeGift,
    WinTypeRaiting,
    WinQuestion
};

public delegate void canLoadConfigs();

public enum eConditionType {
    ConditionTypeNone,
    ConditionTypeOpenStage,
    ConditionTypeRaitingSum,
    ConditionTypeReachLvl,
    ConditionTypePVPBattlesWin,
    ConditionTypePVPBattles, 
}

public enum eEventItemType {
    event_buff_xp,
    event_buff_difficulty,
    event_buff_life,
    event_buff_energy,
    event_task_mistake,
    event_task_time,
    event_task_difficulty,
    event_task_number
}

public enum eOfferEventType {
    event_null,
    event_no_lifes,
    event_no_energy,
    event_offer_tap,
    event_stage_fail,
    event_win_tip,
    event_win_buf,
    event_5_minutes,
    event_10_minutes,
    event_15_minutes,
    event_20_minutes,
    event_30_minutes,
    event_60_minutes,
    event_90_minutes,
    event_120_minutes,
    event_visit_shop,
    event_back_to_map,
    event_2_session,
    event_2_day,
    event_3_day,
    event_game_start
}

public enum  eTaskType {
    TaskTypeTime,
    TaskTypeMisstakes,
    TaskTypeQuestionNumber,
    TaskTypeQuestionDif,
    TaskTypeCategory
}

public class QuestionSireesManager
{
    /// <summary>
    /// Per-session results, replaced on each StartSession: words newly learned, experience awarded
    /// at the end, and whether any answer used a hint.
    /// </summary>
    public class SessionInfo
    {
        public int questionLearned;
        public int experiensDelta;
        public bool useHint;
    }

    private static QuestionSireesManager _instance = null;
    public static QuestionSireesManager instance
    {
        get
        {
            if (_instance == null)
                _instance = new QuestionSireesManager();
            return _instance;
        }
    }

    /// <summary>
    /// Chosen at random for each question; when true, QuizWin shows question_en and setAnswer
    /// checks against question_ru.
    /// </summary>
    public bool isRuToEn;
    public int answersCount;
    public int questionNumber;
    public int questionsCount;
    public int time_sec;
    public int mode_id;
    public int stage_number;
    public SessionInfo sessionInfo;

    private System.Random rnd = new System.Random();
    private int levelNumber;
    private Level level;
    private bool isFirstTry;
    private float time;
    private int notRightAnswers;
    private List<Question> askedQuestions = new List<Question>();

    public void StartSession(int _levelNumber)
    {
        levelNumber = _levelNumber;
        level = ConfigManager.instance.levels[levelNumber];
        answersCount = level.answers_number;
        questionsCount = level.questions_number;
        time_sec = level.time_sec;
        mode_id = level.mode_id;
        stage_number = level.stage_number;
        sessionInfo = new SessionInfo();
        questionNumber = 0;
        askedQuestions.Clear();
        notRightAnswers = 0;
        // 0 gives the first question a full timer.
        time = 0;
        // Read before setLevelTry marks the level as tried, so only the first session on a level
        // counts as a first try; in the other order it would always be false.
        isFirstTry = !Saves.instance.getLevelTry(levelNumber);
        Saves.instance.setLevelTry(levelNumber);
    }

    public void NextQuestion()
    {
        // Closes the previous question window, if the current window holds a QuizWin, before the
        // next one is pushed.
        if (WinManager.instance.getCurreintWin().GetComponent<QuizWin>() != null)
        {
            WinManager.instance.PullWin();
        }
        // With questionsCount 5, calls one to five each push a question and the sixth ends the
        // session.
        if (questionNumber < questionsCount)
        {
            questionNumber++;
            isRuToEn = rnd.Next(0, 2) == 0;
            QuizWin quizWin = WinManager.instance.PushWin(WinType.WinQuestion, 0).GetComponent<QuizWin>();
            quizWin.SetQuestion(getQuestion(1));
            // Passes on the time left after the last answer, so one timer runs across all the
            // session's questions.
            quizWin.setTime(time);
        }
        else
        {
            EndSession();
        }
    }

    private void EndSession()
    {
        // The zone comes from the time left and is appended to the level's progress list, one
        // entry per completed session.
        int timeZone = getTimeZone();
        Saves.instance.setLevelComplited(levelNumber);
        Saves.instance.setLastLevelCompliteTime(levelNumber);
        List<int> progress = Saves.instance.getLevelProgress(levelNumber);
        progress.Add(timeZone);
        Saves.instance.setLevelProgress(levelNumber, progress);

        // Example: stage_xp_koef 10 and level_koef 3 give 30; first_try_koef 2 makes 60; a hint
        // koef of 0.5 truncates to 30; the xp buff doubles it to 60.
        int experiense = level.stage_xp_koef * level.level_koef;
        if (isFirstTry)
            experiense *= level.first_try_koef;
        if (sessionInfo.useHint)
            experiense = (int)(experiense * ConfigManager.getUseHintKoef());
        if (Saves.instance.getCurrentEventInfoForId(eEventItemType.event_buff_xp, false, false) != null)
            experiense *= 2;
        sessionInfo.experiensDelta = experiense;
        bool levelUp = Saves.instance.addExperiense(experiense);

        EventManager.instance.levelComplited(levelNumber, notRightAnswers, questionsCount, (int)(time_sec - time), level.questions_difficulty);
        Saves.instance.save();

        // The result window is pushed first, so a level-up window lands on top of it.
        WinManager.instance.PushWin(WinType.WinTypeResult, 0);
        if (levelUp)
        {
            Analitycs.senEvent("Level_up", string.Empty, string.Empty);
            WinManager.instance.PushWin(WinType.WinTypeLevelUp, 0);
        }
    }

    /// <summary>
    /// 0 while more than two thirds of time_sec is left, 1 while more than a third, else 2.
    /// </summary>
    private int getTimeZone()
    {
        // Float division because time is a float; for example, time_sec 60 with 45 left gives
        // 0.75, which is zone 0.
        float part = time / time_sec;
        if (part > 2f / 3f)
            return 0;
        if (part > 1f / 3f)
            return 1;
        return 2;
    }

    public Question getQuestion(int n)
    {
        // askedQuestions is passed along and grows by one per call until the next StartSession
        // clears it.
        Question q = ConfigManager.instance.getQuestionByCatAndDif(level.category_id, level.questions_difficulty, askedQuestions);
        askedQuestions.Add(q);
        return q;
    }

    public bool setAnswer(string id, string text, bool _isRuToEn, float _time, bool usedHint, bool last)
    {
        Question q = ConfigManager.instance.getQuestionById(id);
        // Exact, case-sensitive match against the language not shown: with _isRuToEn true, the
        // answer must equal question_ru.
        bool right = text.Equals(_isRuToEn ? q.question_ru : q.question_en);
        if (right)
        {
            // questionLearned and the learned-words total grow only when Saves returns true for
            // this answer.
            if (Saves.instance.addQuestionRightAnswers(id, 1))
            {
                sessionInfo.questionLearned++;
                Saves.instance.addWordsLearned(1);
            }
        }
        setTime(_time);
        addAnswerTime(_time, right);
        // Once set, useHint stays true for the session and scales the experience in EndSession.
        if (usedHint)
            sessionInfo.useHint = true;
        return right;
    }

    public void setTime(float t)
    {
        time = t;
    }

    public void addAnswerTime(float t, bool right)
    {
        if (!right)
            notRightAnswers++;
    }

    /// <summary>
    /// Level 1 with ConditionTypeNone or OpenStage is always open, and any other level with those
    /// types needs level n-1 completed. Rating-sum and PVP conditions fall to the default and keep
    /// the level closed.
    /// </summary>
    public static bool SatisfiedConditionForLevel(int n)
    {
        Condition condition = ConfigManager.instance.levels[n].condition;
        switch (condition.type)
        {
            case eConditionType.ConditionTypeNone:
            case eConditionType.ConditionTypeOpenStage:
                return n == 1 || Saves.instance.getLevelComplited(n - 1);
            case eConditionType.ConditionTypeReachLvl:
                return Saves.instance.getLevel() >= condition.condition_amount;
            default:
                return false;
        }
    }

    /// <summary>
    /// Matches getTimeZone: zone 0 is green, 1 is yellow and any other value is red.
    /// </summary>
    public static Color getColorForTimeZone(int zone)
    {
        switch (zone)
        {
            case 0:
                return new Color(0f, 1f, 0f);
            case 1:
                return new Color(1f, 1f, 0f);
            default:
                return new Color(1f, 0f, 0f);
        }
    }
}
