/*
 * Shows a Text and sets its string, alignment and best-fit flag. ButtonControl does the same for
 * the first Text found in a button's children.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelperUI
{
    public static void TextControl(Text textControl, string text, TextAnchor alignment, bool bestFit)
    {
        textControl.gameObject.SetActive(true);
        textControl.text = text;
        textControl.alignment = alignment;
        textControl.resizeTextForBestFit = bestFit;
    }

    public static void ButtonControl(Button button, string text, TextAnchor alignment, bool bestFit)
    {
        TextControl(button.GetComponentInChildren<Text>(), text, alignment, bestFit);
    }
}
