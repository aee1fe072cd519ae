/*
 * Holds a single pending offer, rotates the timed map events, and tracks the task event's level
 * goals, reading rules from ConfigManager and keeping progress in Saves. An offer set by
 * setOfferEvent waits until timeStepForOfferEvents hands it out once and clears it. Each map
 * opening checks the task and buff events separately: with no saved event, or once the saved one
 * has ended, the next one by turn is started some minutes ahead. levelComplited checks a finished
 * level against the running task event and, when its last slot is done, adds the gift offer's six
 * items to the saves.
 */
using System;
using System.Collections.Generic;

public class EventManager
{
    private static EventManager _instance = null;
    public static EventManager instance
    {
        get
        {
            // Created on first read; later reads return the same object.
            if (_instance == null)
                _instance = new EventManager();
            return _instance;
        }
    }

    /// <summary>
    /// Only one offer is kept, so a newer setOfferEvent replaces one that was never read.
    /// </summary>
    private OfferItem offerEvent;

    #region offers

    public void setOfferEvent(eOfferEventType type)
    {
        OfferItem offer = ConfigManager.getOfferForEvent(type);
        // A null from config, meaning no offer for that event, keeps any offer already pending.
        if (offer != null)
        {
            offerEvent = offer;
        }
    }

    public OfferItem timeStepForOfferEvents()
    {
        // A second call before another setOfferEvent gives null, so each offer is handed out once.
        OfferItem offer = offerEvent;
        offerEvent = null;
        return offer;
    }

    public void dropOfferEvents()
    {
        offerEvent = null;
    }

    public void setShopOpened()
    {
        setOfferEvent(eOfferEventType.event_visit_shop);
    }
    #endregion

    #region events

    public void setMapOpened()
    {
        updateEvent("task_event", ConfigManager.getTaskEventFirstApearTime(), ConfigManager.getTaskEventApearTime());
        updateEvent("buff_event", ConfigManager.getBuffEventFirstApearTime(), ConfigManager.getBuffEventApearTime());
    }

    /// <summary>
    /// Starts the first event of the type when none is saved, or the next one by turn once the
    /// saved one has ended. A started event waits its appear minutes before it runs.
    /// </summary>
    private void updateEvent(string type, int firstApearTime, int apearTime)
    {
        List<EventItem> items = ConfigManager.instance.getEventItemsForType(type);
        EventItem saved = Saves.instance.getCurrentEventInfoForType(type, true, true);
        if (saved == null)
        {
            // int.MinValue as the last turn makes every real turn count as above it, so the lowest
            // turn is chosen.
            startEvent(getNextEvent(items, int.MinValue), DateTime.UtcNow.AddMinutes(firstApearTime));
        }
        else if (saved.startTime.AddMinutes(saved.event_duration) < DateTime.UtcNow)
        {
            startEvent(getNextEvent(items, saved.event_turn), DateTime.UtcNow.AddMinutes(apearTime));
        }
    }

    /// <summary>
    /// The event with the lowest turn above lastTurn, or the lowest turn of all when none is above.
    /// </summary>
    private EventItem getNextEvent(List<EventItem> items, int lastTurn)
    {
        EventItem next = null;
        EventItem first = null;
        // E.g. turns 1, 2, 3: lastTurn 1 gives 2, lastTurn 3 wraps to 1. Ties keep the earlier
        // item because the comparisons are strict, and an empty list gives null.
        foreach (EventItem ei in items)
        {
            if (first == null || ei.event_turn < first.event_turn)
                first = ei;
            if (ei.event_turn > lastTurn && (next == null || ei.event_turn < next.event_turn))
                next = ei;
        }
        if (next == null)
            return first;
        return next;
    }

    private void startEvent(EventItem item, DateTime startTime)
    {
        // The event is started with the given future start time and then written to the saves in
        // its dictionary form.
        item.Start(startTime);
        Saves.instance.ChangeEventInfo(item.toDictForSave());
    }

    /// <summary>
    /// Marks the running task event's slots for this level done when the run met the task. The
    /// gift is granted when the last of the five slots is done.
    /// </summary>
    public void levelComplited(int level, int notRightAnswers, int questions, int secondsUsed, int difficulty)
    {
        EventItem ei = Saves.instance.getCurrentEventInfoForType("task_event", false, false);
        // With no task event running, level results are ignored.
        if (ei == null)
            return;
        bool taskDone = false;
        // event_condition is a most for mistakes and seconds and a least for questions and
        // difficulty; e.g. condition 2 on event_task_mistake accepts 0 to 2 wrong answers. Any
        // other type id leaves taskDone false.
        switch (ei.typeId)
        {
            case eEventItemType.event_task_mistake:
                taskDone = notRightAnswers <= ei.event_condition;
                break;
            case eEventItemType.event_task_number:
                taskDone = questions >= ei.event_condition;
                break;
            case eEventItemType.event_task_time:
                taskDone = secondsUsed <= ei.event_condition;
                break;
            case eEventItemType.event_task_difficulty:
                taskDone = difficulty >= ei.event_condition;
                break;
        }
        if (!taskDone)
            return;
        bool changed = false;
        // Every slot holding this level number is marked, so a level listed twice fills both; a
        // slot already done doesn't count as a change.
        for (int i = 0; i < ei.levelNumbers.Length; i++)
        {
            if (ei.levelNumbers[i] == level && !ei.levelComplited[i])
            {
                ei.levelComplited[i] = true;
                changed = true;
            }
        }
        // When nothing was newly marked there is no save and no gift, so replaying a level after
        // all slots are done can't grant the gift again.
        if (!changed)
            return;
        Saves.instance.ChangeEventInfo(ei.toDictForSave());

        for (int i = 0; i < ei.levelComplited.Length; i++)
        {
            if (!ei.levelComplited[i])
                return;
        }
        // The offer named by event_gift supplies six item ids with counts, and each is added to
        // the saves in turn.
        OfferItem oi = ConfigManager.instance.getOfferItemForId(ei.event_gift);
        Saves.instance.addShopItem(ConfigManager.instance.getShopItemForId(oi.item1), oi.item1_number);
        Saves.instance.addShopItem(ConfigManager.instance.getShopItemForId(oi.item2), oi.item2_number);
        Saves.instance.addShopItem(ConfigManager.instance.getShopItemForId(oi.item3), oi.item3_number);
        Saves.instance.addShopItem(ConfigManager.instance.getShopItemForId(oi.item4), oi.item4_number);
        Saves.instance.addShopItem(ConfigManager.instance.getShopItemForId(oi.item5), oi.item5_number);
        Saves.instance.addShopItem(ConfigManager.instance.getShopItemForId(oi.item6), oi.item6_number);
    }
    #endregion
}
