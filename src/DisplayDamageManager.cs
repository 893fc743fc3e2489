/*
 * Pools floating damage, miss and block labels. Awake caches the Text and Animator components of
 * each pooled object. Each Display method advances its own round-robin index and rebinds that
 * slot's animator to reset it. It then moves the object to the hit's x position at a fixed y of
 * 0.5 and fires an animator trigger.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class DisplayDamageManager : MonoBehaviour
{
    /// <summary>
    /// Filled in Awake in the same order as _displayDmg, so one index addresses the object, its
    /// text and its animator.
    /// </summary>
    public List<Text> _displayDmgText = new List<Text>();
    public GameObject[] _displayDmg;
    public List<Animator> _animator = new List<Animator>();

    public GameObject[] _displayMiss;
    public List<Animator> _missAnimator = new List<Animator>();

    public GameObject[] _displayBlock;
    public List<Animator> _blockAnimator = new List<Animator>();
    int _order;
    int _missOrder;
    int _blockOrder;
    void Awake()
    {
        for (int a = 0; a < _displayDmg.Length; a++)
        {
            _displayDmgText.Add(_displayDmg[a].GetComponentInChildren<Text>());
            // The animator is searched for under the Text component, not under the pooled root
            // object.
            _animator.Add(_displayDmgText[a].GetComponentInChildren<Animator>()) ;
        }

        for (int a = 0; a < _displayBlock.Length; a++)
        {
            _blockAnimator.Add(_displayBlock[a].GetComponentInChildren<Animator>());
        }

        for (int a = 0; a < _displayMiss.Length; a++)
        {
            _missAnimator.Add(_displayMiss[a].GetComponentInChildren<Animator>());
        }
    }

    public void DisplayBlock(Vector2 pos)
    {
        // The index increments before use, so with three slots the first calls use slots 1, 2, 0,
        // 1. Each array needs at least one slot, or the lookup below throws.
        _blockOrder++;
        if (_blockOrder >= _displayBlock.Length)
        {
            _blockOrder = 0;
        }

        // Resets the animator so the trigger restarts the animation even if this slot is still
        // playing.
        _blockAnimator[_blockOrder].Rebind();

        // Only x comes from the hit position; y is fixed at 0.5.
        _displayBlock[_blockOrder].transform.position = new Vector2(pos.x, 0.5f);
        _blockAnimator[_blockOrder].SetTrigger("Block");
    }

    public void DisplayMiss(Vector2 pos)
    {
        _missOrder++;
        if (_missOrder >= _displayMiss.Length)
        {
            _missOrder = 0;
        }

        _missAnimator[_missOrder].Rebind();

        _displayMiss[_missOrder].transform.position = new Vector2(pos.x, 0.5f);
        _missAnimator[_missOrder].SetTrigger("Miss");
    }

    public void DisplayDmg(int damage, bool playerDamage, Vector2 pos,bool isCritical=false)
    {
        _order++;
        if(_order >= _displayDmg.Length)
        {
            _order = 0;
        }

        _animator[_order].Rebind();
        
        
        _displayDmgText[_order].text = string.Format("{0}", damage);
        _displayDmg[_order].transform.position = new Vector2(pos.x, 0.5f);
        // Player damage always uses "Damaged", whatever isCritical is. Other damage picks
        // "Critical" or "Damage".
        if (playerDamage)
        {
            _animator[_order].SetTrigger("Damaged");
        }
        else
        {
            if (isCritical)
                _animator[_order].SetTrigger("Critical");
            else
                _animator[_order].SetTrigger("Damage");
        }
    }
}
