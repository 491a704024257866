using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public static class Translator
{
    private static Dictionary<string, string> misc;

    /// <summary>
    /// The text for key from Resources/Lang/misc.json, loaded once; a key with no text is given
    /// back as it is.
    /// </summary>
    public static string getMiscTranslation (string key) {
        if (misc == null)
        {
            misc = JsonConvert.DeserializeObject<Dictionary<string, string>>(Resources.Load<TextAsset>("Lang/misc").text);
        }
        return misc.TryGetValue(key, out string text) ? text : key;
    }
}
