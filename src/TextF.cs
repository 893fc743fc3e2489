/*
 * Registers a Text subclass under the UI component menu; it adds nothing beyond Text.
 */
using UnityEngine;

[AddComponentMenu("UI/TextF", 11)]
public class TextF : UnityEngine.UI.Text
{
	private TextF()
	{
	}
}
