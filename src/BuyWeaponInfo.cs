/*
 * Activates itself at another transform's position and fills in name and description, localised in
 * DataManager's current language; an unknown key shows the key itself.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop's panel that tells about one weapon.
/// </summary>
public class BuyWeaponInfo : MonoBehaviour
{
    public Text _nameText;
    public Text _descText;

    public void ShowInfo(WeaponData data, Transform position)
    {
        gameObject.SetActive(true);
        transform.position = position.position;
        _nameText.text = LocalTextData.GetLocalText(data._name, DataManager.Instance._languageKey);
        _descText.text = LocalTextData.GetLocalText(data._desc, DataManager.Instance._languageKey);
    }
}
