/*
 * Plays single map levels through GameTest's helpers and checks the rules of a level: the result
 * window and its experience, the video that doubles it, lives lost to a wrong answer or to the
 * clock, a locked level's condition, the hint buttons, the raise in user level and the offer shown
 * when no lives are left. Each test starts the game anew, so the counts it reads, such as 5 lives
 * and 5 questions in level 1, are a new player's.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest {

    [Fact]
    public void ALevelPlayedRightToTheEndShowsTheResultAndOpensTheNext() {
        Start();
        PlayLevel(1);
        Assert.Equal("+20", Text("expValueLabel"));
        Assert.True(Saves.instance.getLevelComplited(1));
        Assert.Equal(new[] { 0 }, Saves.instance.getLevelProgress(1));
        Assert.Equal(20, Saves.instance.getExperiense());
        BackToMap();
        // item1 is level 2; that it now opens at question 1/5 shows that completing level 1
        // unlocked it.
        Click("item1");
        Assert.Equal("1/5", Text("progressLabel"));
    }

    [Fact]
    public void TheVideoDoublesTheExperienceOfALevelOnce() {
        Start();
        PlayLevel(1);
        Click("watchVideoBtn");
        // The first video doubles the level's 20 to 40. The second click of watchVideoBtn must
        // leave the experience as it was. The 40 points are also enough for user level 2, as two
        // 20-point levels show in a later test.
        Click("okBtn");
        Assert.Equal("+40", Text("expValueLabel"));
        int experience = Saves.instance.getExperiense();
        Click("watchVideoBtn");
        Assert.Equal(experience, Saves.instance.getExperiense());
        Assert.Equal(2, Saves.instance.getLevel());
    }

    [Fact]
    public void AWrongAnswerCostsALifeAndTheStageFailOfferOpensOnceOverTheMap() {
        Start();
        Click("item0");
        // A wrong variant is clicked, which shows the fail label and costs one of the five lives.
        Answer(false);
        Assert.Equal("Wrong answer", Text("failLabel"));
        Click("nextBtn");
        Assert.True(Shown("OfferWin"));
        Assert.Equal("Sale", Text("title"));
        Click("backBtn");
        // The wait lets the closing of the offer pass, so the check below shows that it did not
        // open a second time.
        Host.Wait(1);
        Assert.False(Shown("OfferWin"));
        Assert.Equal("4/5", Text("lifeValueLabel"));
        Assert.False(Saves.instance.getLevelComplited(1));
    }

    [Fact]
    public void WhenTheTimeRunsOutOneLifeIsLost() {
        Start();
        Click("item0");
        // Sixty-one seconds carry the level past its clock, and the one life lost takes the count
        // from 5 to 4.
        Host.Wait(61);
        Assert.Equal("Time is up!", Text("failLabel"));
        Assert.Equal(4, Saves.instance.getLife());
    }

    [Fact]
    public void ALockedLevelShowsItsCondition() {
        Start();
        // For a new player level 2 is locked, so no quiz opens and its window names level 1 as the
        // one to complete.
        Click("item1");
        Assert.False(Shown("FirstTypeQuiz"));
        Assert.Equal("Complete level", Text("compliteTaskLabel"));
        Assert.Equal("1", Text("levelNumber"));
    }

    [Fact]
    public void TheHintsHideTwoChangeTheQuestionSkipAndHalveTheExperience() {
        Start();
        Click("item0");
        string question = Text("questionText");
        // refrashBtn changes the question. hideTwoBtn then leaves two of the four variants, and a
        // second Host.Click on it returns false on the same question.
        Click("refrashBtn");
        Assert.NotEqual(question, Text("questionText"));
        Click("hideTwoBtn");
        Assert.Equal("2", Text("hideTwoCountLabel"));
        Assert.Equal(2, new[] { 0, 1, 2, 3 }.Count(i => Shown("variantBtns" + i)));
        Assert.False(Host.Click("hideTwoBtn"));
        Answer(true);
        Click("nextBtn");
        // The skip moves from question 2 to 3/5 and takes one of the three skip hints, leaving 2;
        // the loop then answers questions 3 to 5.
        Click("skipBtn");
        Assert.Equal("3/5", Text("progressLabel"));
        Assert.Equal(2, Saves.instance.getShopItems()["item_tip_skip"].item_number);
        for (int q = 3; q <= 5; q++) {
            Answer(true);
            Click("nextBtn");
        }
        // With hints used, the level's usual +20 comes out as +10.
        Assert.Equal("+10", Text("expValueLabel"));
    }

    [Fact]
    public void ChangeAfterHideTwoShowsEveryAnswerOfTheNewQuestion() {
        Start();
        Click("item0");
        Click("hideTwoBtn");
        Click("refrashBtn");
        // Changing the question after hideTwo must bring all four variants back.
        Assert.Equal(4, new[] { 0, 1, 2, 3 }.Count(i => Shown("variantBtns" + i)));
    }

    [Fact]
    public void EnoughExperienceRaisesTheUserLevelWithItsBonus() {
        Start();
        PlayLevel(1);
        BackToMap();
        PlayLevel(2);
        // Two levels of 20 points give 40 experience and user level 2. The bonus raises the life
        // limit from 5 to 6, and the map then shows the lives refilled to 6/6.
        Assert.Equal("2", Text("levelValueLabel"));
        Assert.Equal("+1", Text("addedLifeValueLabel"));
        Assert.Equal(6, Saves.instance.getMaxLife());
        BackToMap();
        Assert.Equal("6/6", Text("lifeValueLabel"));
    }

    [Fact]
    public void WithNoLivesALevelAsksForLivesAndOpensTheShop() {
        Start();
        // With no lives left, level 1 opens the offer_no_lifes offer instead of the quiz, and
        // after that offer the window asks for 1 life.
        Saves.instance.setLife(0);
        Click("item0");
        Assert.Equal("offer_no_lifes", OfferShownAndClosed());
        Assert.Equal("1", Text("needLifesValueLabel"));
        Click("getLifesBtn");
        // The shop may open with an offer of its own on top, so either offer id is accepted before
        // the shop title is read.
        Assert.Contains(OfferShownAndClosed(), new[] { "offer_no_lifes", "offer_visit_shop" });
        Assert.Equal("Shop", Text("title"));
    }
}
