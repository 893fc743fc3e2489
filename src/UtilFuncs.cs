/*
 * Coroutine helpers that move a transform's position, or change a UI graphic's alpha, from its
 * current value to a target over a given number of seconds. They are driven by Time.time and
 * resumed at each end of frame. The caller must run the returned enumerator with StartCoroutine,
 * since nothing moves until it is stepped. Each pair of public methods only picks world or local
 * space, or the graphic type, and shares one private loop. textureFromSprite copies a sprite's
 * rectangle out of its sheet into a new texture.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Coroutines that move objects and fade images and texts over a time, and a sprite's texture.
/// </summary>
public class UtilFuncs
{
    public static IEnumerator GameObjectMoveTo(GameObject obj, Vector2 target, float time, CallbackDelegate callback)
    {
        return MoveTo(obj.transform, false, target, time, callback);
    }

    public static IEnumerator GameObjectMoveToLocal(GameObject obj, Vector2 target, float time, CallbackDelegate callback)
    {
        return MoveTo(obj.transform, true, target, time, callback);
    }

    static IEnumerator MoveTo(Transform transform, bool local, Vector2 target, float time, CallbackDelegate callback)
    {
        Vector3 start = local ? transform.localPosition : transform.position;
        // The end keeps the start's z, so only x and y change.
        Vector3 end = new Vector3(target.x, target.y, start.z);
        float startTime = Time.time;
        while (true)
        {
            // Vector3.Lerp clamps this fraction to 0..1, so an overshooting frame still lands
            // exactly on the end: with time 0.5 and 0.52 s elapsed, the fraction is 1.04, the
            // object is placed at end, and the loop breaks.
            float nowT = (Time.time - startTime) / time;
            if (local)
                transform.localPosition = Vector3.Lerp(start, end, nowT);
            else
                transform.position = Vector3.Lerp(start, end, nowT);

            // The check comes after the assignment, so the final position is written before the
            // loop ends and the callback runs.
            if (nowT >= 1f)
                break;
            yield return new WaitForEndOfFrame();
        }
        // The callback receives null, because no value comes out of a move.
        if (callback != null)
            callback(null);
    }

    public static IEnumerator ImageFadeTo(Image image, float alpha, float time)
    {
        return FadeTo(image, alpha, time);
    }

    public static IEnumerator TextFadeTo(Text text, float alpha, float time)
    {
        return FadeTo(text, alpha, time);
    }

    static IEnumerator FadeTo(Graphic graphic, float alpha, float time)
    {
        float startAlpha = graphic.color.a;
        float startTime = Time.time;
        while (true)
        {
            float nowT = (Time.time - startTime) / time;
            Color color = graphic.color;
            // Mathf.Lerp clamps the fraction, so the last frame sets exactly the target alpha; the
            // colour's other channels are kept.
            color.a = Mathf.Lerp(startAlpha, alpha, nowT);
            graphic.color = color;

            if (nowT >= 1f)
                break;
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// A texture of the sprite's own pixels, cut from its sheet.
    /// </summary>
    public static Texture2D textureFromSprite(Sprite sprite)
    {
        // The rect's float coordinates are truncated to whole pixels, and the new texture has the
        // rect's size.
        Texture2D texture = new Texture2D((int)sprite.rect.width, (int)sprite.rect.height);
        texture.SetPixels(sprite.texture.GetPixels((int)sprite.rect.x, (int)sprite.rect.y, (int)sprite.rect.width, (int)sprite.rect.height));
        texture.Apply();
        return texture;
    }
}
