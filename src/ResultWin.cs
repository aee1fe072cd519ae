/*
 * Result window after a session. Start reads the session info from the question series manager and
 * shows the words learned, the experience gained, the current and next level, a progress bar
 * toward the next level and any next-level gift. WatchVideo offers a rewarded ad once. A finished
 * view adds the session's experience again, refreshes the bar and may push the level-up window.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class ResultWin : Window {

	public Text title;
	public Text wordsStadiedLabel;
	public Text wordsStadiedValueLabel;
	public Text yourExpiriensLabel;
	public Text expValueLabel;
	public Text nextLevelValueLabel;
	public Text currentLavelValueLabel;
	public Text levelLabelC;
	public Text levelLabelN;
	public Text currentExpLabel;
	public Image experiensFiller;
	public Text levelGiftLabel;
	public Image levelGift;
	public Text watchVideoLabel;

	public Text okLabel;

	/// <summary>
	/// Session snapshot taken in Start and reused by WatchVideo, so WatchVideo relies on Start
	/// having run.
	/// </summary>
	private QuestionSireesManager.SessionInfo si;
	/// <summary>
	/// Set only after a finished ad. It stays false after skipped or failed views, so the player
	/// can tap again.
	/// </summary>
	private bool isVideoWatched = false;

	public override void Start () {
		base.Start ();
		si = QuestionSireesManager.instance.sessionInfo;
		title.text = Localization.localize ("str_map_win_brilliant");
		wordsStadiedLabel.text = Localization.localize ("str_win_words_learned");
		wordsStadiedValueLabel.text ="+" + si.questionLearned.ToString ();
		watchVideoLabel.text = Localization.localize ("str_doublexp");
		yourExpiriensLabel.text = Localization.localize ("str_stat_exp");
		expValueLabel.text = "+" + si.experiensDelta.ToString ();
		nextLevelValueLabel.text = (Saves.instance.getLevel() + 1).ToString();
		currentLavelValueLabel.text = (Saves.instance.getLevel()).ToString ();
		// The fill is saved experience divided by the experience needed for the next level, so 150
		// of 300 fills half. Both operands are cast to float so the ratio keeps its fraction.
		experiensFiller.fillAmount = (float)Saves.instance.getExperiense ()/(float)ConfigManager.getExperienseForLevel (Saves.instance.getLevel () + 1);
		currentExpLabel.text = Saves.instance.getExperiense ().ToString () + "/" + ConfigManager.getExperienseForLevel (Saves.instance.getLevel () + 1).ToString ();
		UserLevel nextLevel = ConfigManager.getInfoForLevel (Saves.instance.getLevel() + 1);
		// Only a next-level bonus equal to max_life shows the gift text. Any other bonus, or none,
		// hides the whole gift image.
		if (nextLevel.level_bonus.Length > 0 && nextLevel.level_bonus.Equals("max_life"))
			levelGiftLabel.text = Localization.localize ("str_max_lifes_1");
		else
			levelGift.gameObject.SetActive (false);
		// Sessions that used a hint raise the win-with-tip offer event.
		if (si.useHint) {
			EventManager.instance.setOfferEvent(eOfferEventType.event_win_tip);
		}
		SoundManager.instanse.winSound ();
	}

	public void OkClicked(){
		backClicked ();
        SoundManager.instanse.clickSound();
	}

	public void WatchVideo(){
		if (isVideoWatched) return;
		Analitycs.senEvent ("rewardedVideoZone_tap", string.Empty, string.Empty);
		// Nothing is granted unless the placement is ready; otherwise only the cant_show event is
		// logged. The click sound plays in both branches.
		if (Advertisement.IsReady ("rewardedVideo")) {			
			Advertisement.Show ("rewardedVideo", new ShowOptions { resultCallback = result => {
				if (result == ShowResult.Finished) {
					// The reward adds the session's delta a second time, so the label shows
					// double. It is given once: a second tap does nothing.
					isVideoWatched = true;
					// addExperiense reports whether the extra experience reached a new level. The
					// bar is refreshed against the possibly new level first, and the level-up
					// window is pushed only in that case.
					bool levelUp = Saves.instance.addExperiense (si.experiensDelta);
					expValueLabel.text = "+" + (si.experiensDelta * 2).ToString ();
					experiensFiller.fillAmount = (float)Saves.instance.getExperiense () / (float)ConfigManager.getExperienseForLevel (Saves.instance.getLevel () + 1);
					currentExpLabel.text = Saves.instance.getExperiense ().ToString () + "/" + ConfigManager.getExperienseForLevel (Saves.instance.getLevel () + 1).ToString ();
					if (levelUp) {
						Analitycs.senEvent ("Level_up", string.Empty, string.Empty);
						WinManager.instance.PushWin (WinType.WinTypeLevelUp, 0f);
					}
					Analitycs.senEvent ("rewardedVideoZone_Finished", string.Empty, string.Empty);
				} else if (result == ShowResult.Skipped) {
					Analitycs.senEvent ("rewardedVideoZone_Skipped", string.Empty, string.Empty);
				} else if (result == ShowResult.Failed) {
					Analitycs.senEvent ("rewardedVideoZone_Failed", string.Empty, string.Empty);
				}
			}});
		} else {
			Analitycs.senEvent ("rewardedVideoZone_cant_show", string.Empty, string.Empty);
		}
        SoundManager.instanse.clickSound();
	}
}
