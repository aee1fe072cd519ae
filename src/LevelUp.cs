/*
 * A level-up window. On Start it fills in localized labels and the current level from Saves. It
 * shows the extra-lives row only when the level's configured level_bonus is "max_life". The OK
 * button closes the window through backClicked, and giftInfo opens an offer window for the same
 * bonus.
 */
using UnityEngine;
using GameSparks.Core;
using System;
using UnityEngine.UI;

public class LevelUp : Window
{
    public Text levelUpLabel;
    public Text awsomeLabel;
    public Text levelValueLabel;
    public Text addedLifeValueLabel;
    public Text maxLifesLabel;
    public Text okLabel;
    public Image hardImg;

    public override void Start()
    {
        winType = WinType.WinTypeLevelUp;
        base.Start();

        levelUpLabel.text = Localization.localize("str_levelup");
        awsomeLabel.text = Localization.localize("str_level_up_text");
        okLabel.text = Localization.localize("str_ok");

        levelValueLabel.text = Saves.instance.getLevel().ToString();
        UserLevel info = ConfigManager.getInfoForLevel(Saves.instance.getLevel());
        // Any other bonus value, including an empty one, hides the lives label, its image and the
        // value label.
        if (info.level_bonus.Length > 0 && info.level_bonus.Equals("max_life"))
        {
            maxLifesLabel.text = Localization.localize("str_max_lifes");
            // The lives count is prefixed with "+", so a count of 2 displays as "+2".
            addedLifeValueLabel.text = "+" + ConfigManager.getCountLifesForLevelUp().ToString();
        }
        else
        {
            maxLifesLabel.gameObject.SetActive(false);
            hardImg.gameObject.SetActive(false);
            addedLifeValueLabel.gameObject.SetActive(false);
        }
    }

    public void okBtnClicked()
    {
        backClicked();
        SoundManager.instanse.clickSound();
    }

    /// <summary>
    /// Reads the config for the current level again and passes its level_bonus to the offer window
    /// pushed through WinManager.
    /// </summary>
    public void giftInfo()
    {
        SoundManager.instanse.clickSound();
        UserLevel info = ConfigManager.getInfoForLevel(Saves.instance.getLevel());
        GameObject win = WinManager.instance.PushWin(WinType.WinTypeOffer, 0f);
        win.GetComponent<OfferWin>().setOffer(info.level_bonus, false);
    }
}
