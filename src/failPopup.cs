/*
 * Popup shown after losing a stage. Start sizes it against its parent, sets the labels, raises the
 * stage-fail offer event and plays the lose sound. setTimeLost picks the headline, and Next pulls
 * the top window.
 */
using UnityEngine;
using UnityEngine.UI;

public class failPopup : Window {
	public Text failLabel;
	public Text youlostLifeLabel;	
	public Text nextLabel;
	
	public override void Start () {

		Image rectImage = GetComponent<Image> ();
		Image parentRectImage = transform.parent.GetComponent<Image> ();		
		// The height is 50% of the parent's height on long screens and 55% otherwise, so a
		// 1000-unit parent gives 500 or 550.
		rectImage.rectTransform.sizeDelta = new Vector2 (parentRectImage.rectTransform.rect.width, parentRectImage.rectTransform.rect.height * (WinManager.isLongScreen == true ? 0.5f : 0.55f));		
		base.Start ();		
		nextLabel.text = Localization.localize ("str_ok");
		youlostLifeLabel.text = Localization.localize ("str_lost_life");
		EventManager.instance.setOfferEvent(eOfferEventType.event_stage_fail);
		SoundManager.instanse.loseSound ();
	}
	
	/// <summary>
	/// failLabel is set only here, so without this call it keeps its prefab text. The default,
	/// true, shows the time-up headline.
	/// </summary>
	public void setTimeLost(bool isTimeIsUp = true){
		if (isTimeIsUp) {
			failLabel.text = Localization.localize ("str_time is_up");
		} else {
			failLabel.text = Localization.localize ("str_fail");
		}
	}
	
	public void Next(){
		WinManager.instance.PullWin ();
        SoundManager.instanse.clickSound();
	}
}
