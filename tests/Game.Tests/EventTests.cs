/*
 * Plays the game's timed events from the map through the GameTest helpers: the task mission window
 * and its level slots, a mission whose time has run out, the turn to the next mission once one has
 * ended, and an XP buff. A test changes an event by editing the EventItem that Saves returns and
 * handing its toDictForSave form back to ChangeEventInfo. Where a fresh Start must see the change,
 * Saves.save comes first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Xunit;

public class EventTests : GameTest {

    [Fact]
    public void AMissionStartedByTheMapShowsInEventWinAndAPlayedLevelMarksItsSlot() {
        Start();
        // A mission that has just started reads 23:59 and some seconds, so its countdown begins
        // under a full day.
        Assert.Matches(@"^23:59:\d\d$", Text("eventTimeLabel"));
        Click("eventImg");
        Assert.Equal("Mistakes at most", Text("taskTypeLabel"));
        Assert.Equal("0", Text("taskValueLabel"));
        EventItem mission = Saves.instance.getCurrentEventInfoForType("task_event");
        // Each of the five level slots must show the level number that the mission holds at the
        // same index.
        for (int i = 0; i < 5; i++) {
            Assert.Equal(mission.levelNumbers[i].ToString(), Host.Find("levelImg" + (i + 1)).transform.Find("lavelNumberLabel").GetComponent<UnityEngine.UI.Text>().text);
        }
        Assert.Equal(1, mission.levelNumbers[0]);
        Assert.False(Shown("complitedImg"));
        Click("levelImg1");
        // Level 1 has five questions, so five right answers, each followed by nextBtn, play it
        // through to its end.
        for (int q = 0; q < 5; q++) {
            Answer(true);
            Click("nextBtn");
        }
        BackToMap();
        // The window is opened again after returning to the map, so its slots are drawn anew from
        // the mission's state.
        Click("eventImg");
        Assert.True(Host.Find("levelImg1").transform.Find("complitedImg").gameObject.activeSelf);
        Assert.True(Saves.instance.getCurrentEventInfoForType("task_event").levelComplited[0]);
    }

    [Fact]
    public void OnceTheMissionsTimeIsUpItsWindowStartsNoLevelAndOpensNoGift() {
        Start();
        EventItem mission = Saves.instance.getCurrentEventInfoForType("task_event");
        // Moving the start back by the whole event_duration, less one second, leaves one second to
        // run; for a duration of 1440 minutes the start becomes now minus 1439 minutes 59 seconds.
        // The 1.1 s sleep and the frame after it then carry the mission past its end.
        mission.startTime = DateTime.UtcNow.AddMinutes(-mission.event_duration).AddSeconds(1);
        Saves.instance.ChangeEventInfo(mission.toDictForSave());
        Click("eventImg");
        System.Threading.Thread.Sleep(1100);
        Host.Frame();
        Assert.Equal("Time is up", Text("endsAfterLabel"));
        // Once the time is up, neither a level slot nor the gift may lead out of the event window,
        // and no offer opens.
        Click("levelImg1");
        Click("giftImg");
        Assert.True(Shown("EventWin"));
        Assert.False(Shown("OfferWin"));
    }

    [Fact]
    public void AnEndedMissionIsFollowedByTheNextByTurnAfterItsAppearTime() {
        Start();
        EventItem mission = Saves.instance.getCurrentEventInfoForType("task_event");
        // Two days back ends the mission; it is saved so that the next Start builds the map on the
        // ended mission.
        mission.startTime = DateTime.UtcNow.AddDays(-2);
        Saves.instance.ChangeEventInfo(mission.toDictForSave());
        Saves.instance.save();
        Start();
        Assert.False(Shown("eventImg"));
        // The mission that follows must be the number task, due to start 1438 to 1440 minutes from
        // now, about one day after the restart.
        EventItem next = Saves.instance.getCurrentEventInfoForType("task_event", true, true);
        Assert.Equal(eEventItemType.event_task_number, next.typeId);
        Assert.InRange((next.startTime - DateTime.UtcNow).TotalMinutes, 1438, 1440);
    }

    [Fact]
    public void AnXpBuffDoublesTheExperienceOfALevel() {
        Start();
        EventItem buff = Saves.instance.getCurrentEventInfoForType("buff_event", true, true);
        Assert.Equal(eEventItemType.event_buff_xp, buff.typeId);
        Assert.Null(Saves.instance.getCurrentEventInfoForId(eEventItemType.event_buff_xp));
        // A start one minute in the past makes the buff current, so level 1 yields +40 where
        // LevelTests sees +20.
        buff.startTime = DateTime.UtcNow.AddMinutes(-1);
        Saves.instance.ChangeEventInfo(buff.toDictForSave());
        PlayLevel(1);
        Click("okBtn");
        Assert.Equal("+40", Text("expValueLabel"));
    }
}
