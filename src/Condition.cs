/*
 * Describes an unlock condition read from text data. The static constructor builds a lookup table
 * once, and each instance uses it to turn its condition string into an eConditionType.
 */
using System.Collections.Generic;

public class Condition{

	private static Dictionary<string, eConditionType> typeStrToEnum;
	public eConditionType type;

	public string open_condition { get; set; }
	public int condition_amount { get; set; }
	public string condition_text { get; set; }

	static Condition () {
		typeStrToEnum = new Dictionary<string, eConditionType>{
			{ "no", eConditionType.ConditionTypeNone },
			{ "str_condition_open_stage", eConditionType.ConditionTypeOpenStage },
			{ "str_condition_raiting_sum", eConditionType.ConditionTypeRaitingSum },
			{ "str_condition_reach_lvl", eConditionType.ConditionTypeReachLvl },
			{ "str_condition_pvp_battles_win", eConditionType.ConditionTypePVPBattlesWin },
			{ "str_condition_pvp_battles", eConditionType.ConditionTypePVPBattles }
		}; 
	}

	public Condition (string _open_condition, int _condition_amount, string _condition_text){
		open_condition = _open_condition;
		condition_amount = _condition_amount;
		condition_text = _condition_text;		

		// The indexer throws KeyNotFoundException for any string that is not in the table. Only
		// the six listed keys, including "no", can construct a Condition.
		type = typeStrToEnum[open_condition];
	}
}
