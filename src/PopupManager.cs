using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Kept across scenes. Shows popups by name with up to three button callbacks, keeps the open ones
/// in order, shows toasts, and routes the back key.
/// </summary>
public class PopupManager : MonoBehaviour
{
    public static PopupManager Instance;

    public List<GameObject> _popups;
    public List<GameObject> _currentActivePopUp = new List<GameObject>();
    public GameObject _exitAngelShopPopUp;
    public GameObject _tostPopUp;
    public Text _tostText;

    // While a popup is open the back key raises ExistBackKeyDelegate and then closes the top popup,
    // unless _existBackKeySkipActiveFalseState. With none open it raises DefaultBackKeyDelegate
    // while _backKeyDefaultState.
    public event Action ExistBackKeyDelegate;
    public event Action<bool> DefaultBackKeyDelegate;
    public bool _existBackKeySkipActiveFalseState = false;
    public bool _backKeyDefaultState = false;

    Dictionary<GameObject, CallbackDelegate[]> _callbacks = new Dictionary<GameObject, CallbackDelegate[]>();

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        if (!Input.GetKeyDown(KeyCode.Escape))
            return;

        if (_currentActivePopUp.Count > 0)
        {
            if (ExistBackKeyDelegate != null)
                ExistBackKeyDelegate();
            if (!_existBackKeySkipActiveFalseState)
                SetActiveFalse(false);
        }
        else if (_backKeyDefaultState && DefaultBackKeyDelegate != null)
        {
            DefaultBackKeyDelegate(true);
        }
    }

    public void ActivePopup(string name, CallbackDelegate callback1, CallbackDelegate callback2, CallbackDelegate callback3)
    {
        GameObject popup = _popups.Find(p => p.name == name);
        _callbacks[popup] = new CallbackDelegate[] { callback1, callback2, callback3 };
        _currentActivePopUp.Remove(popup);
        _currentActivePopUp.Add(popup);
        popup.SetActive(true);
    }

    /// <summary>
    /// Button 0 to 2 of the top popup: calls its callback, then closes the popup if the callback
    /// left it on top.
    /// </summary>
    public void OnButton(int index)
    {
        GameObject popup = _currentActivePopUp[_currentActivePopUp.Count - 1];
        CallbackDelegate callback = _callbacks[popup][index];
        if (callback != null)
            callback(null);
        if (_currentActivePopUp.Count > 0 && _currentActivePopUp[_currentActivePopUp.Count - 1] == popup)
            SetActiveFalse(false);
    }

    /// <summary>
    /// Closes the top popup, if any, setting its active state to state.
    /// </summary>
    public void SetActiveFalse(bool state)
    {
        if (_currentActivePopUp.Count == 0)
            return;
        GameObject popup = _currentActivePopUp[_currentActivePopUp.Count - 1];
        _currentActivePopUp.RemoveAt(_currentActivePopUp.Count - 1);
        popup.SetActive(state);
    }

    public void ActiveTostPopUp(string text, CallbackDelegate callback)
    {
        _tostText.text = text;
        _tostPopUp.SetActive(true);
        StopCoroutine("HideTost");
        StartCoroutine("HideTost", callback);
    }

    IEnumerator HideTost(CallbackDelegate callback)
    {
        yield return new WaitForSeconds(2f);
        _tostPopUp.SetActive(false);
        if (callback != null)
            callback(null);
    }
}
