/// <summary>
/// The game's shared enums.
/// </summary>
public class E
{
    public enum GAMESTATE { READY, PLAY, TIMEOUT, BOSS_APPEAR, BOSS_DEAD, GAMEOVER }

    // One value per field of PassiveEffect.
    public enum PASSIVETYPE { CRIT_UP, CA_DMG_UP, TOTAL_DMG_UP, FAST_SKILL_MOTION, SPD_UP_AFTER_JGUARD, RELOAD_HIT_DECREASE, JGUARD_TIME_INCREASE, TOTAL_DEF_UP, TOTAL_SKILL_DMG_UP, SHIELD_UP }

    public enum UNLOCKTYPE { GOLD, IAP }

    public enum SHOP { STATS, GUN }
}

public delegate void CallbackDelegate(object value);
