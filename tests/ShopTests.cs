/*
 * Drives the upgrade shop as a player would: each test opens the gun or stats tab, then either
 * reads the shop's tabs, weapon cells, texts and sprites, or closes the shop to walk through the
 * package offer popup and its answers. The constructor starts a game and caches the shop
 * controller for the test body. Coins, the equipped weapon and the "package_wep" PlayerPrefs flag
 * set early in a test feed the asserts that follow it, so the order of steps inside each test
 * matters.
 */
using System.Linq;
using MacaronSDK;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
    ShopController shop;

    public ShopTests()
    {
        StartGame();
        shop = UI._upgrade;
    }

    [Fact]
    public void TheShopShowsItsTabsCellsCurrentWeaponAndStatTotalsWithPassives()
    {
        // Item 2 is set and equipped before the shop opens, so the current-weapon panel, the
        // hit-effect count and the passive icons checked below all describe weapon 2.
        DataManager.Instance.SetItemData(2, false);
        DataManager.Instance.PlayerEquipID = 2;
        UI.OnUpgradeGunShopOpen();
        UpgradeItemSprite sprites = PassiveManager.Instance._sprite;
        Assert.True(shop._gunShop.activeSelf && !shop._stats.activeSelf);
        Assert.Same(sprites._tabOnSprite, shop._gunShoptabSprite.sprite);
        // Both arrays run over the four weapon cells: cells 1 and 3 still show their unlock info,
        // and only cell 2, the equipped one, shows its selected sprite.
        Assert.Equal(new[] { false, true, false, true }, shop._weaponList.Select(w => w._unlockInfo.activeSelf));
        Assert.Equal(new[] { false, false, true, false }, shop._weaponList.Select(w => w._selectedSprite.gameObject.activeSelf));
        Assert.Equal(new[] { "Frost Cannon", "35 DMG" }, new[] { shop._gunName.text, shop._gunDesc.text });
        Assert.Same(sprites._userGunIcon["gun_2"], shop._gunSprite.sprite);
        Assert.Equal(2, PassiveManager.Instance._weaponHitEffectNum);
        // Exactly two passive icons are shown, matching the hit-effect count of 2 asserted just
        // above; the other two slots stay hidden.
        Assert.Equal(new[] { true, true, false, false }, shop._gunPassive.Select(p => p.gameObject.activeSelf));
        Assert.Equal(new[] { sprites._skillOn[1], sprites._skillOn[2] }, shop._gunPassive.Take(2).Select(p => p.sprite));
        // Each stat has its own format: a plain number for attack, a percent for defence and crit,
        // and per second for speed.
        Assert.Equal(new[] { "56.25", "5.5 %", "1.5 /s", "5 %" }, new[] { shop._userAtkText.text, shop._userDefText.text, shop._userSpdText.text, shop._userCriText.text });

        shop.OnShowCurrentWeapon();
        Assert.Equal("Frost Cannon", shop._showBuyInfo._nameText.text);
        // Opening stats swaps which panel is active and moves the tab-on sprite to the stats tab.
        shop.OnOpenStats();
        Assert.True(shop._stats.activeSelf && !shop._gunShop.activeSelf);
        Assert.Same(sprites._tabOnSprite, shop._statsShoptabSprite.sprite);
        Assert.Equal(new[] { "100", "120", "80" }, shop._statsList.Select(s => s._priceText.text));
    }

    [Fact]
    public void PricesAreDimmedUntilTheCoinsCoverThem()
    {
        UI.OnUpgradeStatsShopOpen();
        WeaponItem gun = shop._weaponList[1];
        // The red channel marks dimming: 0.5 means the price is not covered, 1 means it is.
        Assert.Equal(0.5f, gun._priceText.color.r);
        Assert.Equal(0.5f, shop._statsList[2]._priceText.color.r);
        // The colours follow the coin total without reopening the shop. With 90 coins only the
        // third stat, priced 80, lights up, while 100 and 120 stay dimmed; the gun needs the 500
        // set below.
        DataManager.Instance._coin = 90;
        Assert.Equal(new[] { 0.5f, 0.5f, 1f }, shop._statsList.Select(s => s._priceText.color.r));
        Assert.Equal(0.5f, gun._priceText.color.r);
        DataManager.Instance._coin = 500;
        Assert.Equal(1f, gun._priceText.color.r);
    }

    [Fact]
    public void ClosingTheShopOffersThePackageOnceARunAndUnpaidGrantsNothing()
    {
        // With the flag at 1 the package counts as bought, so closing just hides the shop and no
        // offer appears.
        PlayerPrefs.SetInt("package_wep", 1);
        UI.OnUpgradeGunShopOpen();
        shop.CloseShop();
        Assert.False(Popup("AngelShop_0").activeSelf || shop.gameObject.activeSelf);

        PlayerPrefs.SetInt("package_wep", 0);
        UI.OnUpgradeGunShopOpen();
        shop.CloseShop();
        Assert.True(Popup("AngelShop_0").activeSelf);
        // Button 0 starts the purchase, which comes back as a user cancel, so the coins stay at 0
        // and both the offer and the shop close.
        PopupManager.Instance.OnButton(0);
        Assert.Contains("Purchase package_wep: ERROR_USER_CANCEL", Said);
        Assert.Equal(0, DataManager.Instance._coin);
        Assert.True(DataManager.Instance.GetItemData(3));
        Assert.False(Popup("AngelShop_0").activeSelf || shop.gameObject.activeSelf);

        // A second close in the same run no longer raises the offer.
        UI.OnUpgradeGunShopOpen();
        shop.CloseShop();
        Assert.False(Popup("AngelShop_0").activeSelf);
    }

    [Fact]
    public void APaidPackageGivesCoinsAndUnlocksAndEquipsItsWeapon()
    {
        // The purchase answer is OK here, so the grant path runs.
        IAPManager.answer = IAPManager.PurchaseResponse.OK;
        UI.OnUpgradeStatsShopOpen();
        shop.CloseShop();
        PopupManager.Instance.OnButton(0);
        // The grant is checked only after running the engine for 0.2 s.
        Engine.Run(0.2f);
        // A paid package adds 3000 coins, equips weapon 3, sets the flag to 1 and reopens the gun
        // tab on the new weapon with a toast.
        Assert.Equal(3000, DataManager.Instance._coin);
        Assert.Equal(3, DataManager.Instance.PlayerEquipID);
        Assert.Equal(1, PlayerPrefs.GetInt("package_wep"));
        Assert.False(Popup("AngelShop_0").activeSelf);
        Assert.True(shop.gameObject.activeSelf && shop._gunShop.activeSelf);
        Assert.False(shop._weaponList[3]._unlockInfo.activeSelf);
        Assert.Equal("Angel's Wrath", shop._gunName.text);
        Assert.Equal("You got 3000 gold!", PopupManager.Instance._tostText.text);
    }

    [Fact]
    public void DecliningAsksToQuitAndTheAnswersAndBackKeysFollowTheScript()
    {
        UI.OnUpgradeGunShopOpen();
        // Escape on the open shop behaves like closing it: the offer appears while the shop stays
        // up.
        Press(KeyCode.Escape);
        Assert.True(Popup("AngelShop_0").activeSelf && shop.gameObject.activeSelf);
        // Button 1 declines and stacks the quit prompt over the offer. Button 2 then dismisses
        // only the prompt, and Escape brings it back.
        PopupManager.Instance.OnButton(1);
        Assert.True(Popup("AngelQuit_0").activeSelf && Popup("AngelShop_0").activeSelf);
        PopupManager.Instance.OnButton(2);
        Assert.False(Popup("AngelQuit_0").activeSelf);
        Assert.True(Popup("AngelShop_0").activeSelf);
        Press(KeyCode.Escape);
        Assert.True(Popup("AngelQuit_0").activeSelf);

        // Confirming the quit closes all three, empties the popup stack and leaves the back-key
        // default state false.
        PopupManager.Instance.OnButton(0);
        Assert.False(Popup("AngelQuit_0").activeSelf || Popup("AngelShop_0").activeSelf || shop.gameObject.activeSelf);
        Assert.Empty(PopupManager.Instance._currentActivePopUp);
        Assert.False(PopupManager.Instance._backKeyDefaultState);
    }
}
