using System;
using UnityEngine;

public class AchievemantController : MonoBehaviour
{
    public event Action<bool> OnAchieveShowNotiDelegate;

    // Opening the panel clears the achievement badge.
    void OnEnable()
    {
        if (OnAchieveShowNotiDelegate != null)
            OnAchieveShowNotiDelegate(false);
    }
}
