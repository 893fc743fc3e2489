using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The monster beside the ad button, holding up the coins that the ad gives.
/// </summary>
public class AdsMonster : MonoBehaviour
{
    public GameResultManager _resultMgr;
    public Text _rewardText;

    public void DisplayRewardText()
    {
        _rewardText.text = string.Format("{0}", _resultMgr.UserGetCoinAdsReward());
    }
}
