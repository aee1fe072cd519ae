/*
 * Checks the level map: clicking levels across its pages, the map still opening once the last
 * level is completed, the stage timer on a level button and paging by swipe. Timer reads a level
 * button's countdown from the child label whose font size is 20, and it throws when the button has
 * no such label.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests : GameTest {

    [Fact]
    public void TheLastLevelOfAPageCanBeClicked() {
        Start();
        // A drag left and back leaves the first page in place, where item49 is the last level that
        // can be clicked and item50 cannot be clicked at all. item49 is locked, so its window
        // names level 49.
        Assert.True(Host.Drag("scroll", -400, 0));
        Assert.True(Host.Drag("scroll", 400, 0));
        Assert.False(Host.Click("item50"));
        Click("item49");
        Assert.Equal("49", Text("levelNumber"));
    }

    [Fact]
    public void TheMapOpensAfterTheLastLevelIsCompleted() {
        Start();
        Saves.instance.setLevelComplited(100);
        Saves.instance.save();
        Start();
        Assert.True(Shown("Map"));
    }

    [Fact]
    public void AStageTimerCountsDownFromTheLevelsLastCompletion() {
        Start();
        // Once saved and restarted, item9 shows a countdown of just under an hour. Zero-padded
        // "HH:MM:SS" text sorts in time order, so an ordinal compare after the 1.1 s sleep and a
        // frame shows that it went down. item19 has no countdown.
        Saves.instance.setLastLevelCompliteTime(10);
        Saves.instance.save();
        Start();
        string first = Timer(Host.Find("item9"));
        Assert.Matches(@"^00:(59|58):\d\d$", first);
        System.Threading.Thread.Sleep(1100);
        Host.Frame();
        Assert.True(string.CompareOrdinal(Timer(Host.Find("item9")), first) < 0);
        Assert.Equal(string.Empty, Timer(Host.Find("item19")));
    }

    static string Timer(GameObject levelButton) {
        for (int i = 0; i < levelButton.transform.childCount; i++) {
            Text label = levelButton.transform.GetChild(i).GetComponent<Text>();
            if (label != null && label.fontSize == 20) {
                return label.text;
            }
        }
        throw new InvalidOperationException("no timer label");
    }

    [Fact]
    public void ASwipeToTheNextPageLeavesItWhereItWasWhileThePageLeftStillCoasts() {
        Start();
        Scroll scroll = Host.Find("scroll").GetComponent<Scroll>();
        // The vertical drag of 150 is made on page 0 before the swipe to page 1. Two seconds later
        // page 0 is still moving past 150 while page 1 stays at 0, and item50 on it can be
        // clicked.
        Assert.True(Host.Drag("scroll", 0, 150));
        Assert.True(Host.Drag("scroll", -400, 0));
        Host.Wait(2);
        Assert.True(scroll.getPagePosition(0).y > 150);
        Assert.Equal(0f, scroll.getPagePosition(1).y);
        Click("item50");
        Assert.Equal("3", Text("levelNumber"));
    }
}
