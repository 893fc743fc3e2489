using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The stage skip panel: one button per ten stages that the saved CanSkipCount allows, each with
/// its price.
/// </summary>
public class SkipController : MonoBehaviour
{
    public GameObject[] _skipButtons;
    public Text[] _priceTexts;

    CallbackDelegate _callback;

    public void Init(CallbackDelegate callback)
    {
        _callback = callback;
        int canSkip = PlayerPrefs.GetInt("CanSkipCount", 0);
        for (int i = 0; i < _skipButtons.Length; i++)
        {
            _skipButtons[i].SetActive(i < canSkip);
            _priceTexts[i].text = DataManager.Instance._gameSettings._stageJumpPrice[i].ToString();
        }
    }

    /// <summary>
    /// 0 plays from the start. 1 to CanSkipCount skips count * 10 stages when the coins cover its
    /// price. The callback gets the stages skipped.
    /// </summary>
    public void OnSkip(int count)
    {
        if (count > PlayerPrefs.GetInt("CanSkipCount", 0))
            return;
        if (count > 0)
        {
            int price = DataManager.Instance._gameSettings._stageJumpPrice[count - 1];
            if (DataManager.Instance._coin < price)
                return;
            DataManager.Instance._coin -= price;
        }
        gameObject.SetActive(false);
        _callback(count * 10);
    }
}
