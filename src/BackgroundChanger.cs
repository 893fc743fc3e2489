/*
 * Stores the last awakened instance in a static and sets the background image to the current
 * wave's sprite, cycling through _backgrounds.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundChanger : MonoBehaviour
{
    public static BackgroundChanger Instance;

    public Image _background;
    public Sprite[] _backgrounds;

    void Awake()
    {
        Instance = this;
    }

    // Shows the current wave's background.
    public void ImageChange()
    {
        // With 5 sprites, wave 7 shows sprite 7 % 5 = 2.
        _background.sprite = _backgrounds[GameManager.Instance._gameWave % _backgrounds.Length];
    }
}
