/*
 * Data holders for stage balance, enemy sequences, upgrades and prices, passives, weapons, in-app
 * items, game settings, player stats, stage pools and costumes. They also hold the running totals
 * of applied passive effects. All of them hold public fields only, and PassiveEffect is the only
 * one with a constructor. Only PassiveData and WeaponData carry [Serializable], so Unity's
 * serializer includes just those two when they appear as fields of serialized objects.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//=======================================================
//  전역 스테이지 별 설정값
//======================================================
public class StageBalanceData
{
    public int _initialEnemyRegenCooltime; // 첫 몬스터 리젠 시간
    public float _enemyRegenCooltimeDecreaseMult; // 몬스터 리젠 시간 감소 계수
    public int _minEnemyRegeonCooltime; // 최소 몬스터 리젠 시간
    public float _maxCP; // 범프라운드 최대수치
    public float _hitCP; // 피격 시 충전량
    public int _justGuardAttackDamage; // 저스트 가드 데미지
}

//=======================================================
//  범프라운드 패턴
//======================================================
public class EnemySeqData
{
    /// <summary>
    /// Sequence declares no members, so each entry carries no data of its own.
    /// </summary>
    public List<Sequence> _seq;
}

public class Sequence
{
}

//=======================================================
//  업그레이드 데이터
//======================================================
public class UpgradeData
{
    /// <summary>
    /// A single Upgrade, which pairs an increase amount with the passives unlocked at given levels.
    /// </summary>
    public Upgrade _data;
}

public class UpgradePrice
{
    /// <summary>
    /// A bare list of integer prices; nothing here ties a position to a level.
    /// </summary>
    public List<int> _data;
}

//=======================================================
//  패시브 스킬 정보
//======================================================
[Serializable]
public class PassiveData
{
    public string _id;
    public int _index;
    public string _icon;
    public string _name;
    public string _desc;

    /// <summary>
    /// Paired with the single _amount below, so each passive carries exactly one effect value.
    /// </summary>
    public E.PASSIVETYPE _type;


    public float _amount;
}

//=======================================================
//  무기 속성 
//======================================================
[Serializable]
public class WeaponData
{
    public string _id;
    public string _name;
    public string _desc;
    public float _damage;
    /// <summary>
    /// Kept as a float array rather than a Color, and its length is not checked here.
    /// </summary>
    public float[] _rgb;
    /// <summary>
    /// The gold price, IAP code and _unlockid sit beside this type with no validation here, so any
    /// combination can be set.
    /// </summary>
    public E.UNLOCKTYPE _type;
    public int _unlockGoldPrice;
    public string _unlockIAPCode;

    public string _unlockid;
    /// <summary>
    /// Passives are referenced by string here, as in CostumeData._passive and Passive._passive.
    /// </summary>
    public List<string> _passive;

    public string _assetName;
    public int _hitEffect;

}

public class InAppItem
{
    public string SKU;
    public int index;
}

//=======================================================
//  게임 세팅
//======================================================
public class GameSettings
{
    public float _adCoolTimeSec_result;
    public int _stageJumpMax;
    /// <summary>
    /// These per-step lists, and the HP and revive-second lists below, are plain List&lt;int&gt;.
    /// Their lengths are not checked against _stageJumpMax or against each other.
    /// </summary>
    public List<int> _stageJumpPrice;
    public float _stopMotionTime;
    public float _playerGuardDmgRate;
    public float _enemyGuardDmgRate;
    public float _playerHitInvincibleTime;
    public float _enemyWaitAfterPlayerHit;
    public float _justGuardStopMotionTime;
    public int _goldMonsterAppearRate;
    public int _adRatebuff;
    public int _adRateGoldDouble;
    public List<int> _secretHp;
    public List<int> _secretReviveSec;
    public List<int> _ghostReviveSec;
    public List<int> _hellfireHP;
    public List<int> _hellfireHPSecRegen;
    public List<int> _hellfireReviveSec;
    public int _adsShieldCount;
}

public class PlayerData
{
    public float _attack;
    public float _defence;
    public float _attackRate;
    public float _critRate;
}

public class PlayerUpgradeData
{
    public int _atkLv;
    public int _speedLv;
    public int _defLv;
}

//=======================================================
//  스테이지 풀 데이터
//======================================================
public class StagePoolData
{
    public string _key;
    public float _ratio;
    public float _killCP;
}

//=======================================================
//  패시브
//======================================================
public class Passive
{
    /// <summary>
    /// Pairs a level threshold with a passive given as a string.
    /// </summary>
    public int _unlockLevel;
    public string _passive;
}

//=======================================================
//  업그레이드
//======================================================
public class Upgrade
{
    public float _increaseAmount;
    public List<Passive> _skillUnlock;
}

//=======================================================
//  업그레이드 테이블
//======================================================
public class PlayerUpgradeTable
{
    public int _atk;
    public float _speed;
    public int _def;
}

//=======================================================
//  의상
//======================================================
public class CostumeData
{
    public string _id;
    public string _name;
    public string _desc;
    public List<string> _passive;

}
//=======================================================
//  패시브 플레이어 데이터(패시브 스킬 적용 시 여기에 데이터가 기재됨
//======================================================
public class PassiveEffect
{
    //밍 스킬
    public float _critUp;

    //베니스 스킬
    public float _caDmgUp;


    //루 스킬
    public float _totalDmgUp;


    //화 스킬
    public float _fastSkillMotion;

    //치 스킬
    public float _spdUpAfterJguard;

    //카자리노 스킬
    public int _reloadHitDecrease;

    //호로우 스킬
    public float _jguardTimeIncrease;

    /// <summary>
    /// _totalDefUp and _totalSkillDmgUp are floats like most fields here, while _shieldUp and
    /// _reloadHitDecrease are int counts.
    /// </summary>
    public float _totalDefUp;
    public float _totalSkillDmgUp;

    public int _shieldUp;
    /// <summary>
    /// Sets every field to zero, which matches the C# defaults, so a fresh instance adds nothing
    /// until values are written in.
    /// </summary>
    public PassiveEffect()
    {
        _caDmgUp = 0f;
        _critUp = 0f;
        _fastSkillMotion = 0f;
        _jguardTimeIncrease = 0f;
        _reloadHitDecrease = 0;
        _spdUpAfterJguard = 0f;
        _totalDefUp = 0f;
        _totalDmgUp = 0f;
        _totalSkillDmgUp = 0f;
        _shieldUp = 0;
    }
}
