/*
 * Shows a localized text box that hides itself three seconds after the most recent InitTextBox
 * call. The box and text start transparent. SizeFit waits a frame so layout can measure the text,
 * sizes the background to the text plus fixed padding, and waits another frame before making both
 * opaque, so the box never shows at the wrong size.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class TextBoxManager : MonoBehaviour
{
    public ContentSizeFitter _fitter;
    public Text _text;
    public GameObject _textBox;
    public Image _textBoxImg;
    public RectTransform _textBoxRectSize;
    public RectTransform _textRectSize;
    IEnumerator Disappear()
    {
        yield return new WaitForSeconds(3f);
        _textBox.SetActive(false);
    }

    public void InitTextBox(string text)
    {
        // Starting and stopping by string name makes the stop work on the earlier timer, so each
        // call restarts the three-second countdown.
        StopCoroutine("Disappear");
        StartCoroutine("Disappear");
        _textBox.SetActive(true);
        _textBoxImg.color = new Color(1,1,1,0);
        _text.color = new Color(1, 1, 1, 0);
        _text.text = LocalTextData.GetLocalText(text, DataManager.Instance._languageKey);
        StartCoroutine("SizeFit");
    }

    IEnumerator SizeFit()
    {
        yield return new WaitForEndOfFrame();
        // The background becomes the text's measured width and height plus constant padding on
        // each axis.
        _textBoxRectSize.sizeDelta = new Vector2(_textRectSize.rect.width + 43.66f, _textRectSize.rect.height + 41.28f);
        yield return new WaitForEndOfFrame();
        _textBoxImg.color = new Color(1, 1, 1, 1);
        _text.color = new Color(1, 1, 1, 1);

    }
}
