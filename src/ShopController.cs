/*
 * Drives a two-tab shop popup: one tab for stat upgrades, one for weapons. On enable it registers
 * with the popup manager, loads localized labels, builds the weapon list from DataManager with the
 * equipped weapon marked, and computes the displayed player totals. Assigning _currentWeapon
 * refreshes the weapon detail panel, and assigning _upgrade switches tabs. Closing the shop, or
 * pressing the back key, goes through ShowAngelShop, which may offer an in-app weapon package. A
 * successful purchase, or a receipt error, grants coins, unlocks and equips the weapon, reopens
 * the shop, and lets Purchased finish the UI steps over later frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopController : MonoBehaviour
{

    public List<WeaponItem> _weaponList;
    public List<UpgradeStatsInfo> _statsList;
    public Transform weaponPosition;
    /// <summary>
    /// The setter first refreshes the detail panel from value._data, then hides the item's unlock
    /// info, then stores the item. Assigning the public currentWeapon field directly skips that
    /// refresh.
    /// </summary>
    public WeaponItem _currentWeapon
    {
        set
        {
            SetCurrentWeapon(value._data);
            value._unlockInfo.SetActive(false);
            currentWeapon = value;
        }
        get { return currentWeapon; }
    }

    public BuyWeaponInfo _showBuyInfo;
    public Image _needCoinSprite;

    public Animator _playerAni;
    public WeaponItem currentWeapon;
    public UpgradeItemSprite _sprite;

    /// <summary>
    /// The setter applies the tab through OpenShop before storing the value, so assigning the same
    /// value again still re-applies it.
    /// </summary>
    public E.SHOP _upgrade
    {
        get { return upgrade; }
        set
        {
            OpenShop(value);
            upgrade = value;
        }
    }

    E.SHOP upgrade;

    public GameObject _verticalScrollRect;
    public GameObject _arrowRight;
    public GameObject _arrowLeft;
    public RemindBuyPopUp _remindPopUp;

    public Image _gunSprite;
    public List<Image> _gunPassive;
    public Text _gunName;
    public Text _gunDesc;

    public ScrollRect _rect;

    public Image _statsShoptabSprite;
    public Image _gunShoptabSprite;

    public GameObject _stats;
    public GameObject _gunShop;

    public List<ParticleSystem> _upgradeParticle;

    public Text _upgradeStatsText;
    public Text _upgradeWeaponText;

    public Text _atkText;
    public Text _defText;
    public Text _spdText;
    public Text _criText;
    public Text _userAtkText;
    public Text _userDefText;
    public Text _userSpdText;
    public Text _userCriText;

    /// <summary>
    /// Filled only by CalculateAll and used only to build the stat texts.
    /// </summary>
    float _totalAtk;
    float _totalDef;
    float _totalSpd;
    float _totalCrt;

    /// <summary>
    /// Localized stat labels, reloaded on every OnEnable.
    /// </summary>
    string ATK;
    string SPD;
    string DEF;
    string CRI;

    /// <summary>
    /// A single shared builder. CalculateAll sets Length back to 0 after each read so the next
    /// format does not append to the previous text.
    /// </summary>
    System.Text.StringBuilder _string = new System.Text.StringBuilder();

    #region Activity
    /// <summary>
    /// Adds this popup to the active list and makes the back key run ShowAngelShop, which removes
    /// that handler again before doing anything else.
    /// </summary>
    private void OnEnable()
    {
        PopupManager.Instance._currentActivePopUp.Add(this.gameObject);
        PopupManager.Instance.ExistBackKeyDelegate += ShowAngelShop;

        // _sprite has to be set before SetWeapon, because SetCurrentWeapon reads _sprite._skillOn
        // for the passive icons.
        _sprite = PassiveManager.Instance._sprite;
        _upgradeStatsText.text = LocalTextData.GetLocalText("TEXT_UPGRADE", DataManager.Instance._languageKey);
        _upgradeWeaponText.text = LocalTextData.GetLocalText("TEXT_WEAPON", DataManager.Instance._languageKey);
        ATK = LocalTextData.GetLocalText("TEXT_STAT_ATK", DataManager.Instance._languageKey);
        DEF = LocalTextData.GetLocalText("TEXT_STAT_DEF", DataManager.Instance._languageKey);
        SPD = LocalTextData.GetLocalText("TEXT_STAT_SPD", DataManager.Instance._languageKey);
        CRI = LocalTextData.GetLocalText("TEXT_STAT_CRT", DataManager.Instance._languageKey);
        _atkText.text = ATK;
        _defText.text = DEF;
        _spdText.text = SPD;
        _criText.text = CRI;
        // SetWeapon runs first because CalculateAll reads _currentWeapon._data._damage, which
        // SetWeapon assigns.
        SetWeapon();
        CalculateAll();
    }
    #endregion

    #region Set Function
    /// <summary>
    /// Each list index i is paired with GetItemData(i) for its lock state. Stat prices are
    /// refreshed in the same pass.
    /// </summary>
    public void SetWeaponDim()
    {
        for (int i = 0; i < _weaponList.Count; i++)
        {
            _weaponList[i].SetLock(DataManager.Instance.GetItemData(i));
        }
        for (int i = 0; i < _statsList.Count; i++)
        {
            _statsList[i].SetPrice();
        }
    }

    /// <summary>
    /// Index i links the list item, _weaponData[i] and GetItemData(i). The equipped index always
    /// gets a false lock flag. It also scrolls the content to -200 * i, so equipped index 3 puts it
    /// at x = -600.
    /// </summary>
    public void SetWeapon()
    {
        int _currentSelectWeapon = DataManager.Instance.PlayerEquipID;
        for (int i = 0; i < _weaponList.Count; i++)
        {
            if (i != _currentSelectWeapon)
            {
                _weaponList[i].SetItem(this, DataManager.Instance._weaponData[i], DataManager.Instance.GetItemData(i), i);
                _weaponList[i]._selectedSprite.gameObject.SetActive(false);
            }
            else
            {
                _weaponList[i].SetItem(this, DataManager.Instance._weaponData[i], false, i);
                _weaponList[i]._selectedSprite.gameObject.SetActive(true);
                _verticalScrollRect.transform.localPosition = new Vector2(-200 * i, _verticalScrollRect.transform.localPosition.y);
                // Assigning through the property also updates the name, description, icon and
                // passive slots.
                _currentWeapon = _weaponList[i];
                _weaponList[i]._unlockInfo.gameObject.SetActive(false);
            }
        }
    }

    public void OnOpenStats()
    {
        SoundManager.Instance.PlaySFXSound("SFX_bt_ok");
        _upgrade = E.SHOP.STATS;   
    }

    public void OnOpenGunShop()
    {
        SoundManager.Instance.PlaySFXSound("SFX_bt_ok");
        _upgrade =E.SHOP.GUN;
    }

    /// <summary>
    /// Enum values other than STATS and GUN leave both panels and tab sprites unchanged.
    /// </summary>
    void OpenShop(E.SHOP whatShop)
    {
        switch (whatShop)
        {
            case E.SHOP.STATS:
                _gunShop.SetActive(false);
                _stats.SetActive(true);
                _statsShoptabSprite.sprite = _sprite._tabOnSprite;
                _gunShoptabSprite.sprite = _sprite._tabOffSprite;
                break;
            case E.SHOP.GUN:
                _gunShop.SetActive(true);
                _stats.SetActive(false);
                _statsShoptabSprite.sprite = _sprite._tabOffSprite;
                _gunShoptabSprite.sprite = _sprite._tabOnSprite;
                break;
        }
    }

    public void OnShowCurrentWeapon()
    {
        SoundManager.Instance.PlaySFXSound("SFX_quest_paper");
        _currentWeapon.OnWeaponShowInfo(weaponPosition);
    }

    /// <summary>
    /// Attack is (base + atkLv * upgrade[0] increase + weapon damage) * (1 + passive damage). For
    /// example, base 10, level 2, increase 5, damage 20 and passive 0.1 give (10 + 10 + 20) * 1.1 =
    /// 44. Defence uses upgrade[2] and the passive defence bonus, while speed uses upgrade[1] and
    /// gets no passive bonus.
    /// </summary>
    public void CalculateAll()
    {
        PassiveEffect _passiveData = PassiveManager.Instance.GetPassiveData();
        _totalAtk = (DataManager.Instance._playerData._attack + DataManager.Instance.PlayerAtkLv * DataManager.Instance._upgradeData[0]._data._increaseAmount + _currentWeapon._data._damage) * (1+_passiveData._totalDmgUp);
        _totalDef = (DataManager.Instance._playerData._defence + DataManager.Instance.PlayerDefLv * DataManager.Instance._upgradeData[2]._data._increaseAmount)*(1+_passiveData._totalDefUp);
        _totalSpd = (DataManager.Instance._playerData._attackRate + DataManager.Instance.PlayerSpeedLv * DataManager.Instance._upgradeData[1]._data._increaseAmount);
        _totalCrt = DataManager.Instance._playerData._critRate + _passiveData._critUp;
        _userAtkText.text = _totalAtk.ToString();
        _string.AppendFormat("{0} /s", _totalSpd);
        _userSpdText.text = _string.ToString();
        _string.Length = 0;
        _string.AppendFormat("{0} %", _totalDef);
        _userDefText.text = _string.ToString();
        _string.Length = 0;
        // Crit is stored as a fraction, so a value of 0.05 is shown as "5 %".
        _string.AppendFormat("{0} %", _totalCrt * 100);
        _userCriText.text = _string.ToString();
        _string.Length = 0;
    }

    /// <summary>
    /// Also writes shared PassiveManager state: the hit-effect number and the gun material texture,
    /// both taken from the icon looked up by _assetName.
    /// </summary>
    public void SetCurrentWeapon(WeaponData data)
    {
        _gunName.text = LocalTextData.GetLocalText(data._name, DataManager.Instance._languageKey);
        _gunDesc.text = data._damage.ToString() + " DMG";
        _gunSprite.sprite = PassiveManager.Instance._sprite._userGunIcon[data._assetName];
        PassiveManager.Instance._weaponHitEffectNum = data._hitEffect;
        PassiveManager.Instance._gunMaterial.mainTexture = UtilFuncs.textureFromSprite(PassiveManager.Instance._sprite._userGunIcon[data._assetName]);
        if (data._passive.Count == 0)
        {
            for (int i = 0; i < _gunPassive.Count; i++)
            {
                _gunPassive[i].gameObject.SetActive(false);
            }
        }
        else
        {
            // One icon is shown per passive, up to the number of slots. With 3 slots and 1
            // passive, slot 0 is shown and slots 1 and 2 are hidden. Passives beyond the slot
            // count are not shown.
            for (int i = 0; i < _gunPassive.Count; i++)
            {
                if (i >= data._passive.Count)
                {
                    _gunPassive[i].gameObject.SetActive(false);
                }
                else
                {
                    _gunPassive[i].gameObject.SetActive(true);
                    _gunPassive[i].sprite = _sprite._skillOn[DataManager.Instance.GetPassiveData(data._passive[i])._index];
                }
            }
        }
    }

    /// <summary>
    /// x is the normalized horizontal scroll position. At 0 only the right arrow shows, at 1 only
    /// the left arrow shows, and in between both show.
    /// </summary>
    public void OnValueChanged(Vector2 position)
    {
        if (position.x > 0)
            _arrowLeft.SetActive(true);
        else
            _arrowLeft.SetActive(false);
        if (position.x < 1)
            _arrowRight.SetActive(true);
        else
            _arrowRight.SetActive(false);
    }

    /// <summary>
    /// ShowAngelShop runs before the panels and this object are deactivated, so the package offer
    /// can open as the shop closes.
    /// </summary>
    public void CloseShop()
    {
        Debug.Log("Close");
		PopupManager.Instance._currentActivePopUp.Remove(this.gameObject);
        ShowAngelShop();
        SoundManager.Instance.PlaySFXSound("SFX_bt_cancel");
		_gunShop.SetActive(false);
        _stats.SetActive(false);
		this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns early when the package is already owned (the PlayerPrefs flag is 1) or when
    /// DataManager says not to show the popup. Otherwise the back key switches to
    /// ActiveExitAngelShop, and "AngelShop_0" opens with callback_2 in both of its other callback
    /// slots.
    /// </summary>
    public void ShowAngelShop()
    {
        PopupManager.Instance.ExistBackKeyDelegate -= ShowAngelShop;
        if (PlayerPrefs.GetInt("package_wep", 0) == 1)
        {
            return;
        }

        if (!DataManager.Instance.GetStateToShownPopup())
        {
            return;
        }
        PopupManager.Instance._existBackKeySkipActiveFalseState = true;
        SoundManager.Instance.PlaySFXSound("SFX_holy");
        PopupManager.Instance.ExistBackKeyDelegate += ActiveExitAngelShop;
        // The buy button removes the back-key quit handler, then starts the store purchase, whose
        // result is handled asynchronously in setResult.
        CallbackDelegate callback_1 = (value) =>
        {
            SoundManager.Instance.PlaySFXSound("SFX_bt_ok");
            PopupManager.Instance.ExistBackKeyDelegate -= ActiveExitAngelShop;
            System.Action<MacaronSDK.IAPManager.PurchaseResult> setResult = (result) =>
            {
                // OK and ERROR_RECEIPT grant the same things; the receipt case first shows a
                // restore message. The grant is 3000 coins, the package item marked unlocked, the
                // flag that stops future offers, and the package weapon equipped. The object is
                // re-enabled before StartCoroutine because Unity cannot start a coroutine on an
                // inactive GameObject.
                switch(result.result.response)
                {
                    case MacaronSDK.IAPManager.PurchaseResponse.OK:
                        DataManager.Instance._coin += 3000;
                        DataManager.Instance.SetItemData(DataManager.Instance._inAppWeaponData["package_wep"].index, false);
                        PlayerPrefs.SetInt("package_wep", 1);
                        PopupManager.Instance.SetActiveFalse(false);
                        DataManager.Instance.PlayerEquipID = DataManager.Instance._inAppWeaponData["package_wep"].index;
                        this.gameObject.SetActive(true);
                        StartCoroutine(Purchased());
                        break;
                    case MacaronSDK.IAPManager.PurchaseResponse.ERROR_RECEIPT:
                        MacaronSDK.PopupMessage.ShowPopup(LocalTextData.GetLocalText("TEXT_OPTION_RESTORE", DataManager.Instance._languageKey), LocalTextData.GetLocalText("TEXT_OPTION_RESTORE_DSEC", DataManager.Instance._languageKey), "Ok");
                        DataManager.Instance._coin += 3000;
                        DataManager.Instance.SetItemData(DataManager.Instance._inAppWeaponData["package_wep"].index, false);
                        PlayerPrefs.SetInt("package_wep", 1);
                        PopupManager.Instance.SetActiveFalse(false);
                        DataManager.Instance.PlayerEquipID = DataManager.Instance._inAppWeaponData["package_wep"].index;
                        this.gameObject.SetActive(true);
                        StartCoroutine(Purchased());
                        break;
                    // A cancelled purchase and any other response grant nothing.
                    case MacaronSDK.IAPManager.PurchaseResponse.ERROR_USER_CANCEL:
                        break;
                    default:
                        break;
                }
            };
            MacaronSDK.IAPManager.Purchase("package_wep", setResult);
        };
        // Does nothing if the quit confirmation is already showing, so repeated presses do not
        // open it twice.
        CallbackDelegate callback_2 = (value) =>
        {
            if (PopupManager.Instance._exitAngelShopPopUp.gameObject.activeInHierarchy)
                return;
            ActiveExitAngelShop();
            SoundManager.Instance.PlaySFXSound("SFX_bt_ok");
            PopupManager.Instance._existBackKeySkipActiveFalseState = false;
        };
        PopupManager.Instance.ActivePopup("AngelShop_0", callback_1, callback_2, callback_2);
    }

    /// <summary>
    /// While the "AngelQuit_0" confirmation is open, the back key runs SetAciveDoubleFalse instead.
    /// The confirm callback removes both handlers, clears both flags and calls SetActiveFalse three
    /// times. The cancel callback restores the offer's back-key state.
    /// </summary>
    public void ActiveExitAngelShop()
    {
        PopupManager.Instance.ExistBackKeyDelegate -= ActiveExitAngelShop;
        PopupManager.Instance.ExistBackKeyDelegate += SetAciveDoubleFalse;
        CallbackDelegate callback_1 = (value2) =>
        {
            PopupManager.Instance.ExistBackKeyDelegate -= SetAciveDoubleFalse;
            PopupManager.Instance.ExistBackKeyDelegate -= ActiveExitAngelShop;
            PopupManager.Instance._existBackKeySkipActiveFalseState = false;
            PopupManager.Instance._backKeyDefaultState = false;
            PopupManager.Instance.SetActiveFalse(false);
            PopupManager.Instance.SetActiveFalse(false);
            PopupManager.Instance.SetActiveFalse(false);
           
        };
        CallbackDelegate callback_2 = (value2) =>
        {
            PopupManager.Instance.ExistBackKeyDelegate -= SetAciveDoubleFalse;
            PopupManager.Instance.ExistBackKeyDelegate += ActiveExitAngelShop;
            PopupManager.Instance._existBackKeySkipActiveFalseState = true;
        };
        PopupManager.Instance.ActivePopup("AngelQuit_0", callback_1, null, callback_2);
    }

    /// <summary>
    /// Handles the back key while the quit confirmation is open, making the same state changes as
    /// that popup's cancel callback.
    /// </summary>
    public void SetAciveDoubleFalse()
    {
        PopupManager.Instance.ExistBackKeyDelegate -= SetAciveDoubleFalse;
        PopupManager.Instance.ExistBackKeyDelegate += ActiveExitAngelShop;
        PopupManager.Instance._existBackKeySkipActiveFalseState = true;
    }

    /// <summary>
    /// Each step waits for the end of a frame. It opens the gun tab, unlocks the item at
    /// PlayerEquipID (already set to the package index), then shows a toast with 3000 formatted
    /// into the localized gold text.
    /// </summary>
    public IEnumerator Purchased()
    {
        yield return new WaitForEndOfFrame();
        OnOpenGunShop();
        yield return new WaitForEndOfFrame();
        _weaponList[DataManager.Instance.PlayerEquipID].UnLockThisItem();
        yield return new WaitForEndOfFrame();
        PopupManager.Instance.ActiveTostPopUp(string.Format(LocalTextData.GetLocalText("TEXT_GET_GOLD", DataManager.Instance._languageKey), 3000), null);
    }
    #endregion
}
