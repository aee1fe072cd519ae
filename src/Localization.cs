/*
 * Looks keys up in the English table under Resources/Localization/en, which is loaded and parsed
 * on first use; a missing, non-string or empty entry returns the key itself.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public static class Localization {

    static Dictionary<string, object> texts;

    public static string localize(string key) {
        if (texts == null) {
            TextAsset asset = Resources.Load("Localization/en") as TextAsset;
            texts = Json.Deserialize(asset.text) as Dictionary<string, object>;
        }
        object text;
        if (texts.TryGetValue(key, out text) && text is string && ((string)text).Length > 0) {
            return (string)text;
        }
        return key;
    }
}
