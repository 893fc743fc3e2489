/*
 * Kept across scenes through DontDestroyOnLoad. GetPassiveData reads the equipped weapon's ID from
 * DataManager, takes that weapon's passive IDs, looks up each one in DataManager's passive table
 * and adds its amount to the field that matches its type, so DataManager must have loaded its
 * tables first.
 */
using UnityEngine;

/// <summary>
/// Kept across scenes. Holds the shop's sprites, the equipped weapon's hit effect and material,
/// the ad buff for the next run, and sums the equipped weapon's passives.
/// </summary>
public class PassiveManager : MonoBehaviour
{
    public static PassiveManager Instance;

    public UpgradeItemSprite _sprite;
    public int _weaponHitEffectNum;
    public Material _gunMaterial;
    public bool AdsBuffFlag = false;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public PassiveEffect GetPassiveData()
    {
        PassiveEffect effect = new PassiveEffect();
        // The equip ID is used as an index into _weaponData, so it must lie within that list.
        foreach (string id in DataManager.Instance._weaponData[DataManager.Instance.PlayerEquipID]._passive)
        {
            // Each ID must exist in _passiveData, since Find returns null for an unknown one.
            PassiveData data = DataManager.Instance.GetPassiveData(id);
            switch (data._type)
            {
                case E.PASSIVETYPE.CRIT_UP: effect._critUp += data._amount; break;
                case E.PASSIVETYPE.CA_DMG_UP: effect._caDmgUp += data._amount; break;
                case E.PASSIVETYPE.TOTAL_DMG_UP: effect._totalDmgUp += data._amount; break;
                case E.PASSIVETYPE.FAST_SKILL_MOTION: effect._fastSkillMotion += data._amount; break;
                case E.PASSIVETYPE.SPD_UP_AFTER_JGUARD: effect._spdUpAfterJguard += data._amount; break;
                // The cast drops any fraction, so an amount of 1.9 adds 1.
                case E.PASSIVETYPE.RELOAD_HIT_DECREASE: effect._reloadHitDecrease += (int)data._amount; break;
                case E.PASSIVETYPE.JGUARD_TIME_INCREASE: effect._jguardTimeIncrease += data._amount; break;
                case E.PASSIVETYPE.TOTAL_DEF_UP: effect._totalDefUp += data._amount; break;
                case E.PASSIVETYPE.TOTAL_SKILL_DMG_UP: effect._totalSkillDmgUp += data._amount; break;
                case E.PASSIVETYPE.SHIELD_UP: effect._shieldUp += (int)data._amount; break;
            }
        }
        return effect;
    }
}
