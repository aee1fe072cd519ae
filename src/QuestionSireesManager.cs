using System;

/// <summary>
/// Only the first two values are pinned. The rest follow declaration order, so inserting or
/// reordering shifts every later number.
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

/// <summary>
/// ConditionTypeNone comes first, so it is the default value of this enum.
/// </summary>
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

/// <summary>
/// event_null comes first, so it is the default value of this enum.
/// </summary>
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
