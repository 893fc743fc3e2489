using UnityEngine;
using UnityEngine.UI;

public class DamagedScreenEffect : MonoBehaviour
{
    public Image _image;

    // Flashes the screen red, then fades it out over half a second.
    public void Damaged()
    {
        _image.color = new Color(1, 0, 0, 0.5f);
        StartCoroutine(UtilFuncs.ImageFadeTo(_image, 0f, 0.5f));
    }
}
