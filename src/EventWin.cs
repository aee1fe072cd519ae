/*
 * Shows the current timed "task_event" mission in a window. Start fills the localized labels,
 * picks the task-type text and icon, the prize sprite and five level slots from the saved event,
 * and works out its end time. Update then counts down each frame against UTC. At zero it clears
 * the event, hides the timer and shows a time-up text. Clearing the event also turns off the level
 * and prize buttons, since both return early when the event is null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EventWin : Window {

	public Text titleLabel;
	public Text compliteTaskLabel;
	public Text taskLabel;
	public Text taskTextLabel;
	public Text taskTypeLabel;
	public Text taskValueLabel;
	public Text endsAfterLabel;
	public Text timerLabel;
	public Text giftLabel;

	public Image taskTypeImg;
	public Image taskInfoImg;
	public Image giftImg;

	/// <summary>
	/// Null when no mission is saved or once the countdown has run out; Update and both click
	/// handlers check it.
	/// </summary>
	EventItem eventItem;
	DateTime eventEndTime;

	public override void Start(){
		base.Start();

		endsAfterLabel.text = Localization.localize("str_time_left");
		titleLabel.text = Localization.localize("str_special_mission");
		compliteTaskLabel.text = Localization.localize("str_mission_text");
		taskLabel.text = Localization.localize("str_mission");
		giftLabel.text = Localization.localize("str_prize");
		taskTextLabel.text = Localization.localize("str_mission_task");

		eventItem = Saves.instance.getCurrentEventInfoForType("task_event", false, false);

		if(eventItem != null){
			// event_duration is in minutes, so a duration of 90 sets the end time 5400 seconds
			// after startTime.
			eventEndTime = eventItem.startTime.AddSeconds(eventItem.event_duration * 60);
			switch (eventItem.typeId) {
			case eEventItemType.event_task_difficulty:
				taskTypeLabel.text = Localization.localize("str_task_TypeQuestionDif");
				taskTypeImg.sprite = WinManager.instance.sprites["levelTaskConIcon" + eventItem.event_condition];
				break;
			case eEventItemType.event_task_mistake:
				taskTypeLabel.text = Localization.localize("str_task_TypeMistakes");
				taskTypeImg.sprite = WinManager.instance.sprites["levelTaskMistakeIcon"];
				break;
			case eEventItemType.event_task_number:
				taskTypeLabel.text = Localization.localize("str_task_number");
				taskTypeImg.sprite = WinManager.instance.sprites["levelTaskQuestionIcon"];
				break;
			case eEventItemType.event_task_time:
				taskTypeLabel.text = Localization.localize("str_task_typetime");
				taskTypeImg.sprite = WinManager.instance.sprites["levelTaskTimeIcon"];
				break;
			// Other types leave the type label and icon as set in the scene.
			default:
				break;
			}
			taskValueLabel.text = eventItem.event_condition.ToString();
			giftImg.sprite = WinManager.instance.sprites[eventItem.event_icon];
			// Shows the prize at half the sprite's pixel size, so a 200x120 sprite is drawn at
			// 100x60.
			giftImg.rectTransform.sizeDelta = new Vector2(giftImg.sprite.rect.width / 2, giftImg.sprite.rect.height / 2);
			// Expects children named levelImg1 to levelImg5 and at least five entries in both
			// levelNumbers and levelComplited.
			for (int i = 0; i < 5; i++) {
				GameObject go = taskInfoImg.transform.Find("levelImg" + (i+1)).gameObject;
				Text numLabel = go.transform.Find("lavelNumberLabel").GetComponent<Text>();
				numLabel.text = eventItem.levelNumbers[i].ToString();
				Image comlImg = go.transform.Find("complitedImg").GetComponent<Image>();
				comlImg.gameObject.SetActive(eventItem.levelComplited[i]);
			}
		}
	}

	public override void Update(){
		if (eventItem != null) {
			// The end time is compared with UtcNow, so the countdown is right only if startTime
			// holds a UTC time.
			double secondsLeft = (eventEndTime-DateTime.UtcNow).TotalSeconds;
			if (secondsLeft>0) {
				timerLabel.text = Utils.secondsToHMS(secondsLeft, true, true, true);
			} else {
				// Setting the event to null makes this branch run once and stops the countdown on
				// later frames.
				eventItem = null;
				timerLabel.gameObject.SetActive(false);
				endsAfterLabel.text = Localization.localize("str_time_is_up");
			}
		}
	}

	public void levelClicked(int n){
		SoundManager.instanse.clickSound();
		// With the time up, or no mission, there is no level to start.
		if (eventItem == null) return;
		WinManager.instance.PullWin();
		// Pops this window, then starts the chosen level on the Map that is now on top; n indexes
		// levelNumbers, so slot buttons pass 0 to 4.
		WinManager.instance.getCurreintWin().GetComponent<Map>().LevelStartClick(eventItem.levelNumbers[n]);
	}

	public void giftInfo(){
		SoundManager.instanse.clickSound();
		if (eventItem == null) return;
		// Opens the offer window over this one to show event_gift.
		WinManager.instance.PushWin(WinType.WinTypeOffer, 0f).GetComponent<OfferWin>().setOffer(eventItem.event_gift, false);
	}
}
