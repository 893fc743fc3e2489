using System;
using System.IO;
using MacaronSDK;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does: scene 0, then the given seconds of frames (the splash loads
/// the data and opens the title in 3). What the game prints is kept in Said.
/// </summary>
public abstract class GameTest
{
    readonly StringWriter output = new StringWriter();

    protected GameTest(float seconds = 3f)
    {
        Engine.Reset();
        IAPManager.answer = IAPManager.PurchaseResponse.ERROR_USER_CANCEL;
        EveryplayManager.Instance.recording = false;
        Console.SetOut(output);
        Engine.SceneBuilder = Scenes.Build;
        Application.LoadLevel(0);
        Engine.Run(seconds);
    }

    protected string Said { get { return output.ToString(); } }

    protected static UIManager UI { get { return Find<UIManager>(); } }

    protected static T Find<T>() where T : Object
    {
        return (T)(Object.FindObjectOfType(typeof(T)) ?? Object.FindObjectOfType(typeof(T), true));
    }

    protected static GameObject Popup(string name)
    {
        return PopupManager.Instance._popups.Find(p => p.name == name);
    }

    // The title's animation ends and the game scene opens, after the tutorial unless asked.
    protected static void StartGame(bool tutorialDone = true)
    {
        PlayerPrefs.SetInt("Tutorial", tutorialDone ? 1 : 0);
        Find<TitleAnimationEndEvent>().OnGameStart();
        Engine.Frame();
    }

    protected static void Press(KeyCode key)
    {
        Input.keyDown = key;
        Engine.Frame();
    }
}
