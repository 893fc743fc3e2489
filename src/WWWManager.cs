/*
 * A lazily created singleton that fetches a URL with Unity's WWW and raises _OnHttpRequest with
 * the finished request. The request is disposed right after the handlers return, so subscribers
 * must read the response inside the handler.
 */
using UnityEngine;
using System.Collections;

public class WWWManager : MonoBehaviour
{

    public static GameObject _GameObject;

    public static WWWManager _WWWManager = null;
    public static WWWManager Instance
    {
        get
        {
            // On first access, creates a new GameObject and attaches this component to it. A
            // WWWManager placed in a scene is not picked up unless _WWWManager is set.
            if (_WWWManager == null)
            {
                _GameObject = new GameObject();
                _GameObject.name = "_WWWManager";
                _WWWManager = _GameObject.AddComponent(typeof(WWWManager)) as WWWManager;
            }

            return _WWWManager;
        }
    }

    public IEnumerator RequestURL(string url)
    {
        WWW www = new WWW(url);
        // RequestURL must itself run as a coroutine. It nests WaitForRequest on this instance and
        // resumes when that finishes.
        yield return StartCoroutine(WaitForRequest(www));
    }

    private IEnumerator WaitForRequest(WWW www)
    {
        yield return www;

        // With no subscribers, the response is discarded.
        if (_OnHttpRequest != null)
        {
            _OnHttpRequest(www);
        }

        www.Dispose();
    }

    public delegate void HttpRequestDelegate(WWW www);

    public event HttpRequestDelegate _OnHttpRequest;
}
