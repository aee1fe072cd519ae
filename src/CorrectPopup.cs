/*
 * Shows a right-answer popup with localized labels and raises the stage-fail offer event when it
 * starts. Start sizes the popup against its parent before the base window setup runs. Next asks
 * the question series manager for the next question.
 */
using UnityEngine;
using UnityEngine.UI;

public class CorrectPopup : Window {
	public Text failLabel;
	public Text rightAnswer;
	public Text nextLabel;
	
	public override void Start () {
		Image rectImage = GetComponent<Image> ();
		Image parentRectImage = transform.parent.GetComponent<Image> ();		
		// The width matches the parent. The height is 60% of the parent's height on long screens
		// and 55% otherwise, so a 1000-unit-tall parent gives 600 or 550.
		rectImage.rectTransform.sizeDelta = new Vector2 (parentRectImage.rectTransform.rect.width, parentRectImage.rectTransform.rect.height * (WinManager.isLongScreen == true ? 0.6f : 0.55f));		
		base.Start ();
		failLabel.text = Localization.localize ("str_correct");
		nextLabel.text = Localization.localize ("str_ok");
		EventManager.instance.setOfferEvent(eOfferEventType.event_stage_fail);
    }

	/// <summary>
	/// Start never touches rightAnswer, so callers can set it before or after Start runs.
	/// </summary>
	public void setRightAnswer(string rightAnswerStr){
		rightAnswer.text = rightAnswerStr;
	}
	public void Next()
    {
		QuestionSireesManager.instance.NextQuestion ();
        SoundManager.instanse.clickSound();
    }
}
