/*
 * Presents a configured offer made of four shop items. setOffer looks the offer up by id, shows
 * the first item as the main product and the other three in the gift tip slots, then logs that the
 * offer was shown. getItClicked starts the store purchase for the offer's in-app id and, on
 * success, credits all four items to the saves. backClicked logs the close. setOffer has to run
 * before either handler, because both read offerItem.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class OfferWin : Window {
	public Text title;
	public Text getAllOfItLabel;
	public Text avelibleOnlyNow;
	public Text getItLabel;
	public Text costLabel;
	public Text tipsInGift;
    public Text ItemName;
    public Text ItemCount;
    public Text ItemCost;
    public Image ItemIcon;
    public Image saleImage;
    public Text saleText;
    public Text oldCostText;
    public Text tip1Name;
    public Text tip2Name;
    public Text tip3Name;
    public Text tip1Count;
    public Text tip2Count;
    public Text tip3Count;
    public Image tip1Img;
    public Image tip2Img;
    public Image tip3Img;
    public Button getItBtn;

    /// <summary>
    /// Filled by setOffer and read by the purchase and close handlers.
    /// </summary>
    private OfferItem offerItem;
    
	public override void Start () {
		winType = WinType.WinTypeOffer;
		base.Start ();
		getAllOfItLabel.text = Localization.localize ("str_offer");
		avelibleOnlyNow.text = Localization.localize ("str_availability");
		tipsInGift.text = Localization.localize ("str_tips_bonus");
		getItLabel.text = Localization.localize ("str_get");

	}

	/// <summary>
	/// When buyBtn is false the offer is shown as a prize: the buy button and the gift caption are
	/// hidden and the prize title is used. The default, true, shows a sale title.
	/// </summary>
	public void setOffer(string id, bool buyBtn = true){
        if (buyBtn == false)
        {
            getItBtn.gameObject.SetActive(false);
            tipsInGift.gameObject.SetActive(false);
            title.text = Localization.localize("str_prize");
        }
        else
            title.text = Localization.localize("str_sale");
        offerItem = ConfigManager.instance.getOfferItemForId(id);
        // The list keeps offer order. Index 0 is the main product and indexes 1 to 3 fill the
        // three tip slots. Fields of all four entries are read below.
        var itemList = new List<ShopItem>
        {
            ConfigManager.instance.getShopItemForItem(offerItem.item1),
            ConfigManager.instance.getShopItemForItem(offerItem.item2),
            ConfigManager.instance.getShopItemForItem(offerItem.item3),
            ConfigManager.instance.getShopItemForItem(offerItem.item4)
        };
        // A count of 1 or less hides the count label instead of showing it.
        if (itemList[0].item_number > 1)
            ItemCount.text = itemList[0].item_number.ToString();
        else
            ItemCount.gameObject.SetActive(false);
        ItemIcon.sprite = WinManager.instance.sprites[itemList[0].item_icon];
        // The main icon is drawn at half its sprite size, so a 200x160 sprite becomes 100x80. The
        // tip icons below use a third.
        ItemIcon.rectTransform.sizeDelta = new Vector2(ItemIcon.sprite.rect.width / 2, ItemIcon.sprite.rect.height / 2);
        costLabel.text = Saves.getCost(itemList[0].inapp_id);
        // The old price and the sale badge are each hidden when their config string has zero
        // length.
        ItemCost.text = itemList[0].item_old_price;
        if (itemList[0].item_old_price.Length == 0)
            ItemCost.gameObject.SetActive(false);
        saleText.text = Localization.localize(itemList[0].item_badge_text_id);
        if (itemList[0].item_badge_text_id.Length == 0)
            saleImage.gameObject.SetActive(false);
        ItemName.text = Localization.localize(itemList[0].item_name);
        // This assignment runs last, so the cost label ends up showing the offer's own in-app
        // price rather than the main item's.
        costLabel.text = Saves.getCost(offerItem.inapp_id);
        //tips
        tip1Img.sprite = WinManager.instance.sprites[itemList[1].item_icon];
        tip1Name.text = Localization.localize(itemList[1].item_name);
        tip1Count.text = itemList[1].item_number.ToString();
        tip1Img.rectTransform.sizeDelta = new Vector2(tip1Img.sprite.rect.width / 3, tip1Img.sprite.rect.height / 3);

        tip2Img.sprite = WinManager.instance.sprites[itemList[2].item_icon];
        tip2Name.text = Localization.localize(itemList[2].item_name);
        tip2Count.text = itemList[2].item_number.ToString();
        tip2Img.rectTransform.sizeDelta = new Vector2(tip2Img.sprite.rect.width / 3, tip2Img.sprite.rect.height / 3);

        tip3Img.sprite = WinManager.instance.sprites[itemList[3].item_icon];
        tip3Name.text = Localization.localize(itemList[3].item_name);
        tip3Count.text = itemList[3].item_number.ToString();
        tip3Img.rectTransform.sizeDelta = new Vector2(tip3Img.sprite.rect.width / 3, tip3Img.sprite.rect.height / 3);
        Analitycs.senEvent("Offer_showed", "offerId", offerItem.offer_id);
    }
    
	public void getItClicked(){
        Analitycs.senEvent("Offer_get_tap", "offerId", offerItem.offer_id);
        showLoader();
        // Start pay
        Store.instance.PayPack(offerItem.inapp_id, new purchaseCompliteDelegate((string itemId)=>{
            hideLoader();
            Analitycs.senEvent("Offer_purchased", "offerId", offerItem.offer_id);
            Analitycs.senEvent("Offer_received", "offerId", offerItem.offer_id);
            Saves.instance.addShopItem(ConfigManager.instance.getShopItemForId(offerItem.item1), offerItem.item1_number);
            Saves.instance.addShopItem(ConfigManager.instance.getShopItemForId(offerItem.item2), offerItem.item2_number);
            Saves.instance.addShopItem(ConfigManager.instance.getShopItemForId(offerItem.item3), offerItem.item3_number);
            Saves.instance.addShopItem(ConfigManager.instance.getShopItemForId(offerItem.item4), offerItem.item4_number);
        }), new purchaseErrorDelegate(()=>{
            hideLoader();
        }));
        SoundManager.instanse.clickSound();
	}

	/// <summary>
	/// Logs the close with the offer id before the base window handles going back.
	/// </summary>
	public override void backClicked(){
        Analitycs.senEvent("Offer_closed", "offerId", offerItem.offer_id);
        base.backClicked ();
        SoundManager.instanse.clickSound();
    }
}
