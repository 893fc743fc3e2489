using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The kill count on the result screen.
/// </summary>
public class ScoreResultManager : MonoBehaviour
{
    public Text _killCountText;

    public void DisplayKillCount(int count)
    {
        _killCountText.text = string.Format("{0}", count);
    }
}
