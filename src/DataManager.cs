using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Kept across scenes. Loads the game's tables and localised texts from StreamingAssets through
/// WWWManager, and keeps the player's saved progress in PlayerPrefs.
/// </summary>
public class DataManager : MonoBehaviour
{
    public static DataManager Instance;

    public Text ShowProgress;
    public string _languageKey = "EN";

    public GameSettings _gameSettings;
    public PlayerData _playerData;
    // One row per stat: attack, speed, defence.
    public List<UpgradeData> _upgradeData;
    public List<UpgradePrice> _upgradePrice;
    public List<WeaponData> _weaponData;
    public List<PassiveData> _passiveData;
    public Dictionary<string, InAppItem> _inAppWeaponData;
    public List<List<string>> _talkData;
    public List<int> _stageSplit;

    public bool _GunNotiState;
    public bool _StatsNotiState;

    public delegate void CoinChangeValueDelegate();
    public event CoinChangeValueDelegate eventOnCoinChangeValue;

    int _loadedCount = 0;
    bool _popupShown = false;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        ShowProgress.text = "LOADING";
        WWWManager.Instance._OnHttpRequest += OnHttpRequest;
        StartCoroutine(WWWManager.Instance.RequestURL("file://" + Application.streamingAssetsPath + "/GameData.json"));
        StartCoroutine(WWWManager.Instance.RequestURL("file://" + Application.streamingAssetsPath + "/LocalText.csv"));
    }

    void OnHttpRequest(WWW www)
    {
        if (!string.IsNullOrEmpty(www.error))
        {
            ShowProgress.text = www.error;
            return;
        }
        if (www.url.EndsWith("GameData.json"))
            JsonConvert.PopulateObject(www.text, this);
        else
            LocalTextData.SetLocalText(www.text);

        // Both files are in: the splash waits for this text.
        if (++_loadedCount == 2)
        {
            WWWManager.Instance._OnHttpRequest -= OnHttpRequest;
            ShowProgress.text = "COMPLETE";
        }
    }

    public int _highScore
    {
        get { return PlayerPrefs.GetInt("HighScore", 0); }
        set { PlayerPrefs.SetInt("HighScore", value); }
    }

    public int _coin
    {
        get { return PlayerPrefs.GetInt("Coin", 0); }
        set
        {
            PlayerPrefs.SetInt("Coin", value);
            CheckCoinUseable();
        }
    }

    public int PlayerAtkLv { get { return PlayerPrefs.GetInt("PlayerAtkLv", 0); } }

    public int PlayerSpeedLv { get { return PlayerPrefs.GetInt("PlayerSpeedLv", 0); } }

    public int PlayerDefLv { get { return PlayerPrefs.GetInt("PlayerDefLv", 0); } }

    public int PlayerEquipID
    {
        get { return PlayerPrefs.GetInt("PlayerEquipID", 0); }
        set { PlayerPrefs.SetInt("PlayerEquipID", value); }
    }

    /// <summary>
    /// True while weapon i is still locked. Weapon 0 starts unlocked.
    /// </summary>
    public bool GetItemData(int i)
    {
        return PlayerPrefs.GetInt("ItemLock" + i, i == 0 ? 0 : 1) == 1;
    }

    public void SetItemData(int i, bool locked)
    {
        PlayerPrefs.SetInt("ItemLock" + i, locked ? 1 : 0);
    }

    public PassiveData GetPassiveData(string id)
    {
        return _passiveData.Find(p => p._id == id);
    }

    /// <summary>
    /// Price of the next level of a stat, in _upgradeData's order.
    /// </summary>
    public int GetNextPrice(int stat)
    {
        int[] levels = { PlayerAtkLv, PlayerSpeedLv, PlayerDefLv };
        return _upgradePrice[stat]._data[levels[stat] + 1];
    }

    /// <summary>
    /// Sets the notifications: a locked gold weapon or a stat's next level that the coins cover.
    /// </summary>
    public void CheckCoinUseable()
    {
        _GunNotiState = false;
        for (int i = 0; i < _weaponData.Count; i++)
        {
            if (GetItemData(i) && _weaponData[i]._type == E.UNLOCKTYPE.GOLD && _weaponData[i]._unlockGoldPrice <= _coin)
                _GunNotiState = true;
        }
        _StatsNotiState = false;
        for (int i = 0; i < _upgradePrice.Count; i++)
        {
            if (GetNextPrice(i) <= _coin)
                _StatsNotiState = true;
        }
        if (eventOnCoinChangeValue != null)
            eventOnCoinChangeValue();
    }

    /// <summary>
    /// True only the first time it is asked in a run.
    /// </summary>
    public bool GetStateToShownPopup()
    {
        bool first = !_popupShown;
        _popupShown = true;
        return first;
    }
}
