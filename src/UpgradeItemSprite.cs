using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop's sprites: tabs, passive icons by passive index, and gun icons by sprite name.
/// </summary>
public class UpgradeItemSprite : MonoBehaviour
{
    public Sprite _tabOnSprite;
    public Sprite _tabOffSprite;
    public Sprite[] _skillOn;
    public Sprite[] _gunIcons;
    public Dictionary<string, Sprite> _userGunIcon = new Dictionary<string, Sprite>();

    void Awake()
    {
        foreach (Sprite icon in _gunIcons)
            _userGunIcon[icon.name] = icon;
    }
}
