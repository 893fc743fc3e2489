/*
 * Shows one particle indicator per counter success, up to the current count. _enable tracks which
 * indicators are shown so SetActive is only called when a slot changes. At a count of 3 or more,
 * all indicators are hidden and every _counterActive system plays.
 */
using UnityEngine;
using System.Collections.Generic;

public class CounterSuccessManager : MonoBehaviour 
{
    public ParticleSystem[] _counterSuccessCount;
    public ParticleSystem[] _counterActive;
    /// <summary>
    /// Same length as _counterSuccessCount after Awake.
    /// </summary>
    List<bool> _enable;
    void Awake()
    {
        _enable = new List<bool>();
        for(int b = 0; b < _counterSuccessCount.Length; b++)
        {
            _enable.Add(false);
        }
    }

    void OnEnable()
    {
    }

	public void CountChanged(int count)
    {
        for (int a = 0; a < _counterSuccessCount.Length; a++)
        {
            // For count 2, slots 0 and 1 are shown and slot 2 onward is hidden.
            if(a + 1 <= count)
            {
                if (_enable[a] == false)
                {
                    _counterSuccessCount[a].gameObject.SetActive(true);
                    _enable[a] = true;
                }
            }
            else
            {
                if (_enable[a] == true)
                {
                    _counterSuccessCount[a].gameObject.SetActive(false);
                    _enable[a] = false;
                }
            }
        }


        if (count >= 3)
        {
            // Indexes _counterActive with the bounds of _counterSuccessCount, so it must be at
            // least as long. Clearing _enable makes the next lower count show its slots again.
            for (int a = 0; a < _counterSuccessCount.Length; a++)
            {
                _counterSuccessCount[a].gameObject.SetActive(false);
                _counterActive[a].Play();
                _enable[a] = false;
            }
        }
    }
}
