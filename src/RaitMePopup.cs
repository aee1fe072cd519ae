/*
 * Rate-me popup. When it starts it fills localized texts, increments the saved count of times it
 * was shown and logs the opening. The rate button logs, saves that rating was chosen and opens the
 * store page. The mail button opens a mail link.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaitMePopup : Window {
	public Text titleLabel;
	public Text infoLabel;
	public Text rateLabel;
	public Text mailLabel;

	public override void Start () {
		base.Start ();

		titleLabel.text = Localization.localize ("str_dear_friend");
		infoLabel.text = Localization.localize ("str_your_meaning") ;
		rateLabel.text = Localization.localize ("str_mark");
		mailLabel.text = Localization.localize ("str_email");
		Saves.instance.addOneCountShowRateMeBage();
		Analitycs.senEvent ("Rateme_window_opened", string.Empty, string.Empty);
	}
	
	public void closeClicked(){
		hideSelf (eTranslation.TranslationBottom);		
        SoundManager.instanse.clickSound();
	}

	public void rateBtnClicked(){
		Analitycs.senEvent ("Rateme_rated", string.Empty, string.Empty);
		// The flag is saved as soon as the button is tapped, whatever happens on the store page.
		Saves.instance.setRateMeClicked (true);
		Application.OpenURL ("market://details?id=com.example.words3000");
        SoundManager.instanse.clickSound();
	}

	public void mailBtnClicked(){
		Application.OpenURL ("mailto:support@mail.example");
        SoundManager.instanse.clickSound();
	}
}
