/*
 * Popup for when the player lacks the lives to start a stage. It logs analytics when shown,
 * accepted and closed. On accept it hides itself and opens the shop on its life section.
 * SetNeededLifes fills every label and raises the no-lives offer event.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotEnoughLifeWin : Window {
	public Text titleLabel;
	public Text toStartThisStageLabel;
	public Text buyLifesLabel;
	public Text getLifesLabel;
	public Text needLifesValueLabel;
	public Text specialOfferLabel;

	public override void Start () {
		base.Start ();
		Analitycs.senEvent ("Popup_no_lifes_showed", string.Empty, string.Empty);
	}

	/// <summary>
	/// All localized labels are set here rather than in Start, so a popup that never receives a
	/// count keeps its prefab texts.
	/// </summary>
	public void SetNeededLifes(int _neededLifes){
		toStartThisStageLabel.text = Localization.localize ("str_notEniughLife_toStartStage");
		titleLabel.text = Localization.localize ("str_notEniughLife_title");
		buyLifesLabel.text = Localization.localize ("str_notEniughLife_buyLifesOrWait");
		getLifesLabel.text = Localization.localize ("str_notEniughLife_getLifes");
		specialOfferLabel.text = Localization.localize ("str_notEniughLife_specialOffer");
		needLifesValueLabel.text = _neededLifes.ToString ();
		EventManager.instance.setOfferEvent(eOfferEventType.event_no_lifes);		
	}

	public void getLifesClicked(){
		Analitycs.senEvent ("Popup_no_lifes_accepted", string.Empty, string.Empty);
		hideSelf (eTranslation.TranslationBottom);
		// The shop is pushed after this popup starts hiding. The pending offer events are then
		// dropped and replaced with the offer-tap event.
		ShopWin shop = WinManager.instance.PushWin (WinType.WinTypeShop, 0f).GetComponent<ShopWin>();
		shop.setType ("life");
		EventManager.instance.dropOfferEvents ();
		EventManager.instance.setOfferEvent (eOfferEventType.event_offer_tap);
		SoundManager.instanse.clickSound();
	}

	public void closeBtnClicked(){
		Analitycs.senEvent ("Popup_no_lifes_closed", string.Empty, string.Empty);
		hideSelf (eTranslation.TranslationBottom);
        SoundManager.instanse.clickSound();
	}
}
