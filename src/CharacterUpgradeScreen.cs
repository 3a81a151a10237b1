/*
 * Shows the upgrade level and price for each of six spells, read from PlayerData, and starts the
 * purchase confirmation for one of them. Show waits 0.1 seconds before calling RefreshDisplay and
 * shows a loading indicator meanwhile. RefreshDisplay fills the labels, price texts, max badges
 * and level bars, then closes the indicator. An upgrade button stores the price for the chosen
 * spell's current level in PlayerData.curPriceForFuseOrSell. It then opens the pay confirmation
 * through MainScreen and gives ConfirmPayPopup a prompt and the same type code, 1 to 6.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterUpgradeScreen : MenuScreen
{
    /// <summary>
    /// One object per level pip. RefreshDisplay reads exactly indexes 0 to 4 of each array, so each
    /// array needs at least five elements.
    /// </summary>
    public GameObject[] fireUpgradeBar;
    public GameObject[] blizzardUpgradeBar;
    public GameObject[] vineUpgradeBar;
    public GameObject[] thunderUpgradeBar;
    public GameObject[] healUpgradeBar;
    public GameObject[] blackholeUpgradeBar;

    /// <summary>
    /// Badges that appear once a spell's level reaches PlayerData.MAX_SPELL_LEVEL.
    /// </summary>
    public GameObject fireMax;
    public GameObject blizzardMax;
    public GameObject vineMax;
    public GameObject thunderMax;
    public GameObject healMax;
    public GameObject blackholeMax;

    public Text fireUpgradePrice;
    public Text blizzardUpgradePrice;
    public Text vineUpgradePrice;
    public Text thunderUpgradePrice;
    public Text healUpgradePrice;
    public Text blackholeUpgradePrice;

    /// <summary>
    /// RefreshDisplay writes these labels as, for example, 'Meteor Level 3'. The fire stat is
    /// labelled Meteor.
    /// </summary>
    public Text fireLevelText;
    public Text blizzardLevelText;
    public Text vineLevelText;
    public Text thunderLevelText;
    public Text healLevelText;
    public Text blackholeLevelText;

    public Button fireUpgradeBtn;
    public Button blizzardUpgradeBtn;
    public Button thunderUpgradeBtn;
    public Button vineUpgradeBtn;
    public Button healUpgradeBtn;
    public Button blackholeUpgradeBtn;



    public override void Show(bool isShow)
    {
        base.Show(isShow);
        if (isShow)
        {
            MainScreen.Instance.ShowLoading();
            // Invoke finds the method by its name string, so renaming RefreshDisplay stops the
            // refresh and leaves the loading indicator open.
            Invoke("RefreshDisplay", 0.1f);
        }
    }

    public void BackToMainScreen()
    {

    }

    private void RefreshDisplay()
    {
        int lvFire = PlayerData.stat_lv_fire;
        int lvBlizzard = PlayerData.stat_lv_blizzard;
        int lvThunder = PlayerData.stat_lv_thunder;
        int lvVine = PlayerData.stat_lv_vine;
        int lvHeal = PlayerData.stat_lv_heal;
        int lvBlackhole = PlayerData.stat_lv_blackhole;

        // The price depends only on the current level, so two spells at the same level show the
        // same price.
        int priceFire = Common.Utils.GetPriceForUpgrade(lvFire);
        int priceBlizzard = Common.Utils.GetPriceForUpgrade(lvBlizzard);
        int priceThunder = Common.Utils.GetPriceForUpgrade(lvThunder);
        int priceVine = Common.Utils.GetPriceForUpgrade(lvVine);
        int priceHeal = Common.Utils.GetPriceForUpgrade(lvHeal);
        int priceBlackhole = Common.Utils.GetPriceForUpgrade(lvBlackhole);
        
        fireUpgradePrice.text = Common.Utils.MoneyString(priceFire);
        blizzardUpgradePrice.text = Common.Utils.MoneyString(priceBlizzard);
        thunderUpgradePrice.text = Common.Utils.MoneyString(priceThunder);
        vineUpgradePrice.text = Common.Utils.MoneyString(priceVine);
        healUpgradePrice.text = Common.Utils.MoneyString(priceHeal);
        blackholeUpgradePrice.text = Common.Utils.MoneyString(priceBlackhole);
        // The max badge shows at or above the cap. The price text is still filled in either way.
        fireMax.SetActive(lvFire >= PlayerData.MAX_SPELL_LEVEL);
        blizzardMax.SetActive(lvBlizzard >= PlayerData.MAX_SPELL_LEVEL);
        vineMax.SetActive(lvVine >= PlayerData.MAX_SPELL_LEVEL);
        thunderMax.SetActive(lvThunder >= PlayerData.MAX_SPELL_LEVEL);
        healMax.SetActive(lvHeal >= PlayerData.MAX_SPELL_LEVEL);
        blackholeMax.SetActive(lvBlackhole >= PlayerData.MAX_SPELL_LEVEL);

        fireLevelText.text = "Meteor Level " + lvFire;
        blizzardLevelText.text = "Blizzard Level " + lvBlizzard;
        thunderLevelText.text = "Thunder Level " + lvThunder;
        vineLevelText.text = "Vine Level " + lvVine;
        healLevelText.text = "Heal Level " + lvHeal;
        blackholeLevelText.text = "Blackhole Level " + lvBlackhole;

        // Bar i lights when i is less than the level. For example, level 3 turns on bars 0, 1 and
        // 2 and hides bars 3 and 4. Any level of 5 or more lights all five.
        for (int i = 0; i < 5; i++)
        {
            fireUpgradeBar[i].SetActive(i < lvFire);
            blizzardUpgradeBar[i].SetActive(i < lvBlizzard);
            thunderUpgradeBar[i].SetActive(i < lvThunder);
            vineUpgradeBar[i].SetActive(i < lvVine);
            healUpgradeBar[i].SetActive(i < lvHeal);
            blackholeUpgradeBar[i].SetActive(i < lvBlackhole);
        }

        MainScreen.Instance.CloseLoading();
    }

    public void spellButtonListener()
    {
        SFXObject.Instance.PlaySoundButton();
        MainScreen.Instance.GoToCharacterManagement();
    }

    public void outfitButtonListener()
    {
        SFXObject.Instance.PlaySoundButton();
        MainScreen.Instance.GoToShopCharacter();
    }
    /// <summary>
    /// type picks the spell: 1 Meteor (the fire stat), 2 Blizzard, 3 Thunder, 4 Vine, 5 Heal, 6
    /// Black Hole. Any other value matches no case in either switch.
    /// </summary>
    public void upgradeButtonListener(int type)
    {
        SFXObject.Instance.PlaySoundButton();
        switch (type)
        {
            case 1:
                PlayerData.curPriceForFuseOrSell = Common.Utils.GetPriceForUpgrade(PlayerData.stat_lv_fire);
                break;
            case 2:
                PlayerData.curPriceForFuseOrSell = Common.Utils.GetPriceForUpgrade(PlayerData.stat_lv_blizzard);
                break;
            case 3:
                PlayerData.curPriceForFuseOrSell = Common.Utils.GetPriceForUpgrade(PlayerData.stat_lv_thunder);
                break;
            case 4:
                PlayerData.curPriceForFuseOrSell = Common.Utils.GetPriceForUpgrade(PlayerData.stat_lv_vine);
                break;
            case 5:
                PlayerData.curPriceForFuseOrSell = Common.Utils.GetPriceForUpgrade(PlayerData.stat_lv_heal);
                break;
            case 6:
                PlayerData.curPriceForFuseOrSell = Common.Utils.GetPriceForUpgrade(PlayerData.stat_lv_blackhole);
                break;
        }
        // The price is stored first, then the popup is opened, and only then is SetComment called.
        // The prompt text and the type code are passed together.
        MainScreen.Instance.GoToConfirmPay();
        switch (type)
        {
            case 1:
                ConfirmPayPopup.Instance.SetComment("Are you sure you want to upgrade\n'Meteor'?", 1);
                break;
            case 2:
                ConfirmPayPopup.Instance.SetComment("Are you sure you want to upgrade\n'Blizzard'?", 2);
                break;
            case 3:
                ConfirmPayPopup.Instance.SetComment("Are you sure you want to upgrade\n'Thunder'?", 3);
                break;
            case 4:
                ConfirmPayPopup.Instance.SetComment("Are you sure you want to upgrade\n'Vine'?", 4);
                break;
            case 5:
                ConfirmPayPopup.Instance.SetComment("Are you sure you want to upgrade\n'Heal'?", 5);
                break;
            case 6:
                ConfirmPayPopup.Instance.SetComment("Are you sure you want to upgrade\n'Black Hole'?", 6);
                break;
        }
    }
}
