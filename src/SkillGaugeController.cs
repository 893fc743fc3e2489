using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The skill gauge: one slot per skill, the loaded ones filled, and the hits toward the next.
/// </summary>
public class SkillGaugeController : MonoBehaviour
{
    public GameObject[] _gauges;
    public GameObject[] _gaugeFills;
    public Text _reloadCountText;

    public void InitGauge(int count)
    {
        for (int i = 0; i < _gauges.Length; i++)
            _gauges[i].SetActive(i < count);
    }

    public void SkillOn(int count, int reloadCount)
    {
        for (int i = 0; i < _gaugeFills.Length; i++)
            _gaugeFills[i].SetActive(i < count);
        _reloadCountText.text = string.Format("{0}", reloadCount);
    }
}
