/*
 * Settings popup. It toggles sound and notifications in the saved settings, and setUI syncs the
 * on/off images with the saves. It can also restore past purchases and grant each restored item,
 * though Start hides the restore button.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsPopup : Window {
	public Text titleLabel;
	public Text soundLabel;
	public Text notifyLabel;
	public Text restoreLabel;
	public Image restoreBtn;
	public Image soundOn;
	public Image soundOff;
	public Image notifyOn;
	public Image notifyOff;
	// Use this for initialization
	public override void Start () {
		base.Start ();
		titleLabel.text = Localization.localize ("str_options");
		soundLabel.text = Localization.localize ("str_sound");
		notifyLabel.text =  Localization.localize ("str_notification");
		restoreLabel.text = Localization.localize ("str_restore_purchases");
		restoreBtn.gameObject.SetActive(false);
		setUI ();
	}

	public void closeClicked(){
		hideSelf (eTranslation.TranslationBottom);		
        SoundManager.instanse.clickSound();
	}

	public void restorePurchases(){
		showLoader();
		// The first callback runs for each restored item id and grants that item's own configured
		// count. The loader is hidden on error or when the restore ends, not after each item.
		Store.instance.RestorePurchases (new purchaseCompliteDelegate((string itemId)=>{
			ShopItem simpleItem = ConfigManager.instance.getShopItemForId(itemId);
			Saves.instance.addShopItem (simpleItem, simpleItem.item_number);
		}), new purchaseErrorDelegate(()=>{
			hideLoader();
		}), new restoreEndDelegate(()=>{
			hideLoader();
		}));
        SoundManager.instanse.clickSound();
	}

	public void soundBtnClicked(){
		// The setting is flipped and saved first, so setUI and the music check below both read the
		// new value.
		Saves.instance.setSoundOn(!Saves.instance.getSoundOn());
		setUI ();
		if (Saves.instance.getSoundOn()) {
			SoundManager.instanse.startBackSound ();
		} else
			SoundManager.instanse.stopBackSound ();
        SoundManager.instanse.clickSound();
	}

	public void notifyBtnClicked(){
		Saves.instance.setNotifyOn (!Saves.instance.getNotifyOn ());
		setUI ();
        SoundManager.instanse.clickSound();
	}

	/// <summary>
	/// After this call exactly one image of each on/off pair is active.
	/// </summary>
	void setUI(){
		if (Saves.instance.getSoundOn ()) {
			soundOff.gameObject.SetActive(false);
			soundOn.gameObject.SetActive(true);
		} else {
			soundOff.gameObject.SetActive(true);
			soundOn.gameObject.SetActive(false);
		}
		if (Saves.instance.getNotifyOn ()) {
			notifyOff.gameObject.SetActive(false);
			notifyOn.gameObject.SetActive(true);
		} else {
			notifyOff.gameObject.SetActive(true);
			notifyOn.gameObject.SetActive(false);
		}
	}
}
