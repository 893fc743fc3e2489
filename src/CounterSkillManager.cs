using UnityEngine;
using System.Collections;

/// <summary>
/// Plays the counter effects: dust and guard flash at once, then a travelling attack effect and
/// more dust one end-of-frame later.
/// </summary>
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

    private int _countEffectOrder;
    /// <summary>
    /// counterEffectOrder indexes both _attackEffectObj and _skillStartPos, so it must be below the
    /// length of each; it is stored because the coroutine reads it a frame later.
    /// </summary>
    public void SkillActive(int counterEffectOrder)
    {
        _countEffectOrder = counterEffectOrder;
        SoundManager.Instance.PlaySFXSound("SFX_JustGuard_arm");

        _dust1Obj.SetActive(true);
        _dust1Obj.transform.position = new Vector3(_dust1Pos.transform.position.x,_dust1Pos.transform.position.y,_dust1Pos.transform.position.z);
        _guardEffectObj.SetActive(true);
        _guardEffectObj.transform.position = new Vector3(_guardEffectPos.transform.position.x, _guardEffectPos.transform.position.y, _guardEffectPos.transform.position.z);

        // Started by name, so these coroutines can be stopped with StopCoroutine and the same
        // string.
        StartCoroutine("AttackEffect");
        StartCoroutine("AttackEffectDust");
    }

    IEnumerator AttackEffect()
    {
        yield return new WaitForEndOfFrame();

        _dust3Obj.SetActive(true);
        Vector3 pos = _dust3Pos.transform.position;
        _dust3Obj.transform.position = new Vector3(pos.x, pos.y, pos.z);

        // Uses the stored field, so a second SkillActive call within the same frame changes which
        // effect both coroutines show.
        _attackEffectObj[_countEffectOrder].SetActive(true);
        Vector3 pos1 = _skillStartPos[_countEffectOrder].transform.position;
        _attackEffectObj[_countEffectOrder].transform.position = new Vector3(pos1.x, pos1.y, pos1.z);
        SoundManager.Instance.PlaySFXSound("SFX_MoonWave");
        StartCoroutine(Gogo(_attackEffectObj[_countEffectOrder]));
    }

    IEnumerator AttackEffectDust()
    {
        yield return new WaitForEndOfFrame();

        _dust2Obj.SetActive(true);
        Vector3 pos = _dust2Pos.transform.position;
        _dust2Obj.transform.position = new Vector3(pos.x, pos.y, pos.z);

    }

    /// <summary>
    /// Slides the effect 20 units to the right over 1 second, then hides it so it can be shown
    /// again later.
    /// </summary>
    IEnumerator Gogo(GameObject obj)
    {
        CallbackDelegate onFinish = delegate(object value)
        {
            obj.SetActive(false);
        };


        yield return StartCoroutine(UtilFuncs.GameObjectMoveTo(obj, new Vector2(obj.transform.position.x + 20f, obj.transform.position.y), 1f, onFinish));
    }
}
