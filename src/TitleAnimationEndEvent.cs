/*
 * Passes OnGameStart calls on this object to the assigned TitleManager.
 */
using UnityEngine;

public class TitleAnimationEndEvent : MonoBehaviour {
	public TitleManager _titleMgr;
	
	public void OnGameStart()
	{
		_titleMgr.OnGameStart();
	}
}
