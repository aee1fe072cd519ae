/*
 * Shop window that lists items of one type, life or tip, from ConfigManager. setType rebuilds the
 * whole list on every call. It highlights the chosen tab, destroys the old item objects and lays
 * out new ones two per row, styling each by type, count, price, badge and whether endless lives
 * are already owned. A click starts a store purchase; on success the item is added to the saves
 * and the list is rebuilt, so changes show at once. Each frame the window also asks EventManager
 * for an offer and pushes an offer window when one is returned.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ShopWin : Window
{
    public Text title;
    public Image scroll;
    public Image lifesImage;
    public Image tipsImage;
    public Text lifesLabel;
    public Text tipsLabel;

    
    List<ShopItem> shopItems;
    string currentType;
    
    
    public override void Start() {
        winType = WinType.WinTypeShop;
        base.Start();
        title.text = Localization.localize("str_shop");
        lifesLabel.text = Localization.localize("str_lifes");
        tipsLabel.text = Localization.localize("str_tips");
        EventManager.instance.setShopOpened();
        Analitycs.senEvent("Shop_opened", string.Empty, string.Empty);
        setType();
    }
    
    public override void Update() {
        base.Update();
        // Polled every frame; a non-null result pushes an offer window on top of the shop.
        OfferItem offer = EventManager.instance.timeStepForOfferEvents();
        if (offer != null) {
            GameObject obj = WinManager.instance.PushWin(WinType.WinTypeOffer, 0);
            OfferWin offerWin = obj.GetComponent<OfferWin>();
            offerWin.setOffer(offer.offer_id, true);
        }
    }

    public void setType(string type = "life") {
        currentType = type;

        // Both tabs are reset to the same base color, then only the matching type gets the
        // highlight color; any other type leaves neither highlighted.
        lifesImage.color = new Color (0.00392156862745098f, 0.572549019607843f, 0.568627450980392f);
        tipsImage.color = new Color (0.00392156862745098f, 0.572549019607843f, 0.568627450980392f);
        if (type.Equals("life")) {
            lifesImage.color = new Color (0.980392156862745f, 0.564705882352941f, 0.0588235294117647f);
        } else if (type.Equals("tip")) {
            tipsImage.color = new Color (0.980392156862745f, 0.564705882352941f, 0.0588235294117647f);
        }

        for (int c = 0; c < scroll.transform.childCount; c++) {
            // Unity's Destroy is deferred to the end of the frame, so childCount and the indexes
            // stay stable during this loop.
            Destroy(scroll.transform.GetChild(c).gameObject);
        }

        shopItems = ConfigManager.instance.getShopItemsForType(type);
        GameObject itemPrefab = WinManager.instance.getPrefab("Prefabs/ShopItem");
        
        for (int i = 0; i < shopItems.Count; i++) {

            // True only for the endless lives item when Saves already reports them owned; that
            // item gets no click handler and is greyed out.
            bool isUnlimLifes = shopItems[i].item_id.Equals("item_endless_lifes") && Saves.instance.getUnlimLifes();

            GameObject itemObj = Instantiate(itemPrefab) as GameObject;
            itemObj.transform.SetParent(scroll.gameObject.transform, false);
            Button btn = itemObj.GetComponent<Button>();
            // Copy of the loop index, so each click handler buys its own item rather than the
            // final value of i.
            int _i = i;
            btn.onClick.RemoveAllListeners();
            if (!isUnlimLifes) {
                btn.onClick.AddListener(delegate() {
                    buyBtnClicked(_i);
                });
            }

            // Two items per row: even indexes sit at x -152 and odd ones at 152. For example, i 3
            // is row 1 at (152, -610).
            int row = i / 2;
            int mult = i % 2 == 0 ? -1 : 1;
            Vector2 pos = new Vector2(mult * 152, -row *240  - 370);
            btn.image.rectTransform.anchoredPosition = pos;

            Text countLabel = itemObj.transform.Find("countLabel").GetComponent<Text>();
            // The count is shown only for packs of more than one.
            if (shopItems[i].item_number > 1) {
                countLabel.text = shopItems[i].item_number.ToString();
            } else {
                countLabel.gameObject.SetActive(false);
            }

            Image productImg = itemObj.transform.Find("Image").GetComponent<Image>();
            if (isUnlimLifes) {
                btn.enabled = false;
                productImg.color = new Color(0.6509804f, 0.6509804f, 0.6509804f);
            } else if (type.Equals("life")) {
                if (shopItems[i].item_number > 1) {
                    productImg.color = new Color (0.956862745098039f, 0.521568627450980f, 0.615686274509804f);
                } else {
                    productImg.color = new Color (0.941176470588235f, 0.0470588235294118f, 0.505882352941176f);
                }
            } else if (type.Equals("tip")) {
                productImg.color = new Color (0.941176470588235f, 0.0470588235294118f, 0.505882352941176f);
                countLabel.color = new Color(1f, 1f, 1f);
            }

            Image bottomImg = productImg.gameObject.transform.Find("bottomImg").GetComponent<Image>();
            if (isUnlimLifes) {
                bottomImg.color = new Color(0.52156866f, 0.52156866f, 0.52156866f);
            } else if (i > 1) {
                bottomImg.color = new Color(0.65098039f, 0.82352941f, 0.12941176f);
            } else {
                bottomImg.color = new Color(0.07843137f, 0.4745098f, 0.19607843f);
            }

            Image productIconImg = itemObj.transform.Find("productImg").GetComponent<Image>();
            productIconImg.sprite = WinManager.instance.sprites[shopItems[i].item_icon];
            // The icon is drawn at half its sprite size, so a 200 by 100 sprite becomes 100 by 50.
            productIconImg.rectTransform.sizeDelta = new Vector2(productIconImg.sprite.rect.width/2, productIconImg.sprite.rect.height/2);

            Text costLabel = itemObj.transform.Find("costLabel").GetComponent<Text>();
            costLabel.text = Saves.getCost(shopItems[i].inapp_id);

            Text costSaleLabel = itemObj.transform.Find("costSaleLabel").GetComponent<Text>();
            costSaleLabel.text = shopItems[i].item_old_price;
            // An empty old price hides its label, and an empty badge id below hides the badge.
            if (shopItems[i].item_old_price.Length == 0) {
                costSaleLabel.gameObject.SetActive(false);
            }

            Image saleImg = itemObj.transform.Find("saleImg").GetComponent<Image>();
            Text badgeLabel = saleImg.gameObject.transform.Find("Text").GetComponent<Text>();
            badgeLabel.text = Localization.localize(shopItems[i].item_badge_text_id);
            if (shopItems[i].item_badge_text_id.Length == 0) {
                saleImg.gameObject.SetActive(false);
            }

            Text ProdactNameLabel = itemObj.transform.Find("prodactNameLabel").GetComponent<Text>();
            ProdactNameLabel.text = Localization.localize(shopItems[i].item_name);

            // Set on every pass, so the final height is one row more than the last item needs. For
            // example, 5 items gives row=2 and a height of 960.
            scroll.rectTransform.sizeDelta = new Vector2(scroll.rectTransform.rect.width, (row + 2) * 240 );
        }
    }

    public void buyBtnClicked(int i) {
        showLoader();
        Store.instance.PayPack(shopItems[i].inapp_id, 
                               delegate (string itemId) {
            hideLoader();
            // The item is looked up by the id the store returns, and its item_number is added to
            // the saves.
            ShopItem shopItem = ConfigManager.instance.getShopItemForId(itemId);
            Saves.instance.addShopItem(shopItem, shopItem.item_number);
            setType(currentType);
            Analitycs.sendEsepesialyEvent("purchased", itemId);
        },
                               delegate () {
            // On failure, only the loader is removed.
            hideLoader();
        });
        SoundManager.instanse.clickSound();
    }
}
