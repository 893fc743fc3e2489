using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A weapon cell of the shop: icon, lock and unlock price.
/// </summary>
public class WeaponItem : MonoBehaviour
{
    public WeaponData _data;
    public GameObject _unlockInfo;
    public Image _selectedSprite;
    public Image _icon;
    public Text _priceText;

    ShopController _shop;

    public void SetItem(ShopController shop, WeaponData data, bool locked, int index)
    {
        _shop = shop;
        _data = data;
        _icon.sprite = PassiveManager.Instance._sprite._userGunIcon[data._assetName];
        SetLock(locked);
    }

    /// <summary>
    /// Shows the lock; a gold price is dimmed while the coins do not cover it. Before SetItem the
    /// cell has no weapon, so only the lock changes.
    /// </summary>
    public void SetLock(bool locked)
    {
        _unlockInfo.SetActive(locked);
        if (_data == null)
            return;
        _priceText.text = _data._type == E.UNLOCKTYPE.GOLD ? _data._unlockGoldPrice.ToString() : string.Empty;
        _priceText.color = DataManager.Instance._coin >= _data._unlockGoldPrice ? new Color(1, 1, 1, 1) : new Color(0.5f, 0.5f, 0.5f, 1);
    }

    public void OnWeaponShowInfo(Transform weaponPosition)
    {
        _shop._showBuyInfo.ShowInfo(_data, weaponPosition);
    }

    public void UnLockThisItem()
    {
        SetLock(false);
    }
}
