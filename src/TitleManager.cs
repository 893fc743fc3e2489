/*
 * Title screen handlers: one hides the credit object, the other loads scene 2.
 */
using UnityEngine;

public class TitleManager : MonoBehaviour
{
    public GameObject _credit;

    public void EventCreditOff()
    {
        _credit.SetActive(false);
    }

    public void OnGameStart()
    {
        Application.LoadLevel(2);
    }
}
