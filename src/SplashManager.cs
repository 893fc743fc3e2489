/*
 * Waits one second, then checks every frame until DataManager's progress text reads "COMPLETE". It
 * then starts a fade on the black background image, waits one more second, and loads scene index 1
 * asynchronously, yielding until the load is done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class SplashManager : MonoBehaviour
{
    public Image _splash;
    public Image _bgblack;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(1f);
        while (true)
        {
            if (DataManager.Instance.ShowProgress.text.CompareTo("COMPLETE") == 0)
            {
                break;
            }
            else
            {
                yield return new WaitForEndOfFrame();
            }
        } 
        StartCoroutine(UtilFuncs.ImageFadeTo(_bgblack, 1f, 0.5f));
        yield return new WaitForSeconds(1f);
        AsyncOperation mainAsyncLoading = Application.LoadLevelAsync(1);
        while (!mainAsyncLoading.isDone)
            yield return new WaitForEndOfFrame();
    }
 }
