using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A stat of the upgrade shop (0 attack, 1 speed, 2 defence) with the price of its next level.
/// </summary>
public class UpgradeStatsInfo : MonoBehaviour
{
    public int _stat;
    public Text _priceText;

    void OnEnable()
    {
        SetPrice();
    }

    public void SetPrice()
    {
        int price = DataManager.Instance.GetNextPrice(_stat);
        _priceText.text = price.ToString();
        _priceText.color = DataManager.Instance._coin >= price ? new Color(1, 1, 1, 1) : new Color(0.5f, 0.5f, 0.5f, 1);
    }
}
