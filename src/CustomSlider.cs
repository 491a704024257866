/*
 * Slider whose label shows the translated prefix, the prefix, the formatted value and the suffix,
 * refreshed at Start and on every value change.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

public class CustomSlider : Slider
{
    public bool updateText = true;
    public string prefix_lang_key = "";
    public string prefix = "";
    public string suffix = "";
    public string format_mask = "#";
    public Text textLabel;

    void Start () {
        base.Start();

        updateTextLabel();
        onValueChanged.AddListener((float f) => updateTextLabel());
    }

    private void updateTextLabel () {
        string prefix = this.prefix;
        if (prefix_lang_key.Length > 0)
        {
            prefix = Translator.getMiscTranslation(prefix_lang_key) + prefix;
        }

        // With the default mask "#", a value of 7.6 shows as "8" and a value of 0 shows no digits
        // at all.
        textLabel.text = prefix + value.ToString(format_mask, CultureInfo.CurrentCulture) + suffix;
    }
}
