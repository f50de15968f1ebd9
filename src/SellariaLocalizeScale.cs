/*
 * Checks whether a label's per-language scale override agrees with the width at which its text
 * fits. CheckPerfectFit caches the transform and gets the fitted width from FindOptimalScale,
 * which runs AutoFitLabel and then undoes it. It then applies the matching override through
 * ScaleToFitText and appends a line to a text file when the two widths differ. The original scale
 * is put back at the end, so the check leaves the label as it was.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(UILabel))]
[AddComponentMenu("GUI/SellariaLocalizeScale")]
public class SellariaLocalizeScale : MonoBehaviour
{
    private bool isCheckPerfectFitDone = false;

    /// <summary>
    /// The language string is compared exactly with the current language, so it must match that
    /// value character for character.
    /// </summary>
    [Serializable]
    public class LanguageOverride
    {
        public string language = string.Empty;
        public ScaleOverride[] Overrides;
    }

    [Serializable]
    public class ScaleOverride
    {
        public string localizationKey = string.Empty;
        public bool scaleYToo = false;
        public float scaleX = 1f;
    }

    private bool isRuntimeAutofitDone = false;
    private Transform thisTransform;
    public LanguageOverride[] Overrides;

    private void Awake()
    {
    }

    private void Start()
    {
    }

    /// <summary>
    /// Requires thisTransform to be set already, as CheckPerfectFit does first; the fitted x scale
    /// is read and then the old scale is restored.
    /// </summary>
    public float FindOptimalScale()
    {
        Vector3 originalScale = thisTransform.localScale;

        AutoFitLabel(GetComponent<UILabel>());

        float perfectScale = thisTransform.localScale.x;

        thisTransform.localScale = originalScale;
        return perfectScale;
    }

    public static void AutoFitLabel(UILabel label)
    {
        var labelTransform = label.transform;
        // the math in there is based off of how UILabel figures out actual maxWidth in the first place
        label.maxLineCount += 1;
        // With one extra line allowed, x shrinks by one unit while the text still needs more than
        // the original line count and x is above 15. For example, with two lines it stops at the
        // first width where relativeSize.y is at most about 2, or at 15.
        while (labelTransform.localScale.x > 15 && label.relativeSize.y - .0001f > label.maxLineCount - 1)
        {
            labelTransform.localScale -= Vector3.right;
            var processedText = label.processedText;
        }
        label.maxLineCount -= 1;
    }

    /// <summary>
    /// Applies the first scale override whose language matches the current one and whose key
    /// matches this label's key. Only the first matching language entry is searched. Without a
    /// SellariaLocalize component, nothing changes.
    /// </summary>
    private void ScaleToFitText()
    {
        SellariaLocalize localize = GetComponent<SellariaLocalize>();
        if (localize == null) return;

        foreach (var languageOverride in Overrides)
        {
            if (languageOverride.language == SellariaLocalization.Instance.CurrentLanguage)
            {
                foreach (var scaleOverride in languageOverride.Overrides)
                {
                    if (localize.Key == scaleOverride.localizationKey)
                    {
                        // With scaleYToo the override value goes on both axes; otherwise y keeps
                        // its current value.
                        float yScale = scaleOverride.scaleYToo ? scaleOverride.scaleX : thisTransform.localScale.y;
                        thisTransform.localScale = new Vector3(scaleOverride.scaleX, yScale, thisTransform.localScale.z);
                        break;
                    }
                }
                break;
            }
        }
    }

    public static class LocalizationDebugOutput
    {
        public static string OutputFilename = "D:/localizationScaleFont.txt";

        public static void WriteToFile(string output)
        {
            // The file opens in append mode and closes after each line, so results from many
            // labels accumulate.
            using (StreamWriter writer = new StreamWriter(OutputFilename, true))
            {
                writer.WriteLine(output);
            }
        }
    }

    public bool CheckPerfectFit()
    {
        isCheckPerfectFitDone = true;

        if (thisTransform == null)
        {
            thisTransform = transform;
        }

        bool hasScaleChanged = false;

        SellariaLocalize localize = GetComponent<SellariaLocalize>();
        Vector3 originalScale = thisTransform.localScale;

        float perfectScale = FindOptimalScale();

        ScaleToFitText();

        // Without a matching override the scale is still the original, so the original is compared
        // with the fitted width. For example, an override of 30 against a fitted 28 differs by 2,
        // is logged and returns true.
        if (Mathf.Abs(thisTransform.localScale.x - perfectScale) > 0.01f)
        {
            LocalizationDebugOutput.WriteToFile(
                string.Format(
                    "SellariaLocalizeScale : {0}, with key {1} in {2}, was scaled from {3} to {4}",
                    GetFullPathName(),
                    localize != null ? localize.Key : null,
                    SellariaLocalization.Instance.CurrentLanguage,
                    thisTransform.localScale.x,
                    perfectScale
                    )
                );
            hasScaleChanged = true;
        }

        thisTransform.localScale = originalScale;
        return hasScaleChanged;
    }

    private string GetFullPathName()
    {
        string output = name;
        Transform parent = thisTransform;
        // Walks up to the root and prefixes each parent's name, so a label under Panel under UI
        // gives UI/Panel/Label.
        while (parent.parent)
        {
            parent = parent.parent;
            output = string.Format("{0}/{1}", parent.name, output);
        }
        return output;
    }
}
