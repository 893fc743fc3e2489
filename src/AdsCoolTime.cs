using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the time left until the next rewarded ad.
/// </summary>
public class AdsCoolTime : MonoBehaviour
{
    public Text _timeText;

    public void TimerRun(int second)
    {
        _timeText.text = string.Format("{0:00}:{1:00}", second / 60, second % 60);
    }
}
