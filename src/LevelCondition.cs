/*
 * Describes what a level needs before it unlocks. SetLevel reads the level's condition from the
 * config and fills three things: the title with the level number, a localized condition text, and
 * a number whose meaning depends on the condition type. closeClicked slides the popup out toward
 * the bottom.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelCondition : Window {
	public Text titleLabel;
	public Text youShouldCompliteLabel;
	public Text compliteTaskLabel;
	public Text levelNumber;

	public override void Start () {
		base.Start ();
		youShouldCompliteLabel.text = Localization.localize ("str_task_condition_text");
	}

	/// <summary>
	/// levelNum indexes ConfigManager.instance.levels directly, so it must be a valid index there.
	/// The same number appears in the title.
	/// </summary>
	public void SetLevel(int levelNum){
		titleLabel.text = Localization.localize ("str_task_level") + " " + levelNum.ToString();

		Level level = ConfigManager.instance.levels[levelNum];
		// For no condition or an open-stage condition, the number shown is the previous level, so
		// level 5 shows 4. The other types show the condition's own amount. A type not listed here
		// leaves both labels holding whatever they had before.
		switch (level.condition.type)
        {
			case eConditionType.ConditionTypeNone:
			{
				compliteTaskLabel.text = Localization.localize ("str_condition_text");
				levelNumber.text = (levelNum - 1).ToString();
				} 
				break;
			case eConditionType.ConditionTypeOpenStage:
			{
				compliteTaskLabel.text = Localization.localize ("str_condition_open_stage");
				levelNumber.text = (levelNum - 1).ToString();
				}
				break;
			case eConditionType.ConditionTypePVPBattles:
			{
				compliteTaskLabel.text = Localization.localize ("str_condition_pvp_battles");
				levelNumber.text = level.condition.condition_amount.ToString();
				}
				break;
			case eConditionType.ConditionTypePVPBattlesWin:
			{
				compliteTaskLabel.text = Localization.localize ("str_condition_pvp_battles_win");
				levelNumber.text = level.condition.condition_amount.ToString();
				}
				break;
			case eConditionType.ConditionTypeRaitingSum:
			{
				compliteTaskLabel.text = Localization.localize ("str_condition_raiting_sum");
				levelNumber.text = level.condition.condition_amount.ToString();
				}
				break;
			case eConditionType.ConditionTypeReachLvl:
			{
				compliteTaskLabel.text = Localization.localize ("str_condition_reach_lvl");
				levelNumber.text = level.condition.condition_amount.ToString();
				}
				break;
		}
	}

	public void closeClicked(){
		hideSelf (eTranslation.TranslationBottom);
        SoundManager.instanse.clickSound();
	}
}
