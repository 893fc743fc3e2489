/*
 * Plays a counter-attack effect sequence. SkillActive stores the chosen effect index, plays a
 * sound and shows the first dust and guard effects at their anchor objects. It then starts two
 * coroutines that wait for the end of the frame before showing the other dust effects and the
 * indexed attack effect. The attack effect is then moved 20 units to the right and hidden when the
 * move reports it has finished. The index is shared through _countEffectOrder, so it must be valid
 * for both _attackEffectObj and _skillStartPos.
 */
using UnityEngine;
using System.Collections;

public class CounterSkillManager : MonoBehaviour 
{
    public GameObject _obj;
    public GameObject _startPos;

    public GameObject[] _attackEffectObj;
    public GameObject[] _skillStartPos;

    public GameObject _guardEffectObj;
    public GameObject _guardEffectPos;

    public GameObject _barrierObj;
    public GameObject _barrierPos;

    public GameObject _dust1Obj;
    public GameObject _dust1Pos;

    public GameObject _dust2Obj;
    public GameObject _dust2Pos;

    public GameObject _dust3Obj;
    public GameObject _dust3Pos;

    /// <summary>
    /// Read by AttackEffect only after its end-of-frame wait, so a second SkillActive call in the
    /// same frame changes which effect both coroutines see.
    /// </summary>
    private int _countEffectOrder;
    public void SkillActive(int counterEffectOrder)
    {
        _countEffectOrder = counterEffectOrder;
        SoundManager.Instance.PlaySFXSound("SFX_JustGuard_arm");

        _dust1Obj.SetActive(true);
        _dust1Obj.transform.position = _dust1Pos.transform.position;
        _guardEffectObj.SetActive(true);
        _guardEffectObj.transform.position = _guardEffectPos.transform.position;

        // Started by name, so they can also be stopped by the same string names.
        StartCoroutine("AttackEffect");
        StartCoroutine("AttackEffectDust");
    }

    IEnumerator AttackEffect()
    {
        yield return new WaitForEndOfFrame();

        _dust3Obj.SetActive(true);
        _dust3Obj.transform.position = _dust3Pos.transform.position;

        // Throws if the stored index is out of range for either array.
        _attackEffectObj[_countEffectOrder].SetActive(true);
        _attackEffectObj[_countEffectOrder].transform.position = _skillStartPos[_countEffectOrder].transform.position;
        SoundManager.Instance.PlaySFXSound("SFX_MoonWave");
        StartCoroutine(MoveAwayAndHide(_attackEffectObj[_countEffectOrder]));
    }

    IEnumerator AttackEffectDust()
    {
        yield return new WaitForEndOfFrame();

        _dust2Obj.SetActive(true);
        _dust2Obj.transform.position = _dust2Pos.transform.position;

    }

    IEnumerator MoveAwayAndHide(GameObject obj)
    {
        // Deactivates the moved effect so it can be reused by a later SkillActive call.
        CallbackDelegate onFinish = delegate(object value)
        {
            obj.SetActive(false);
        };


        // The target is taken from the position at call time, 20 units along x with y unchanged,
        // and onFinish is handed to UtilFuncs.GameObjectMoveTo.
        yield return StartCoroutine(UtilFuncs.GameObjectMoveTo(obj, new Vector2(obj.transform.position.x + 20f, obj.transform.position.y), 1f, onFinish));
    }
}
