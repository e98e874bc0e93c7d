/*
 * Loads a language's strings from an XML text asset in Resources into one static dictionary that
 * every caller shares. Each child element under the "resources" root becomes an entry keyed by its
 * id attribute, with its inner text as the value. Comment nodes are skipped. After a successful
 * load, subscribers to langUpdate are notified. GetString reloads "pt-br" when the table is empty,
 * then looks up the id.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class Lang {
    public delegate void LangDelegate();
    public static LangDelegate langUpdate;

    public Lang(string path) {
        SetLanguage(path);
    }

    public static void SetLanguage(string path) {
        TextAsset resource = (TextAsset)Resources.Load(path);

        if (resource == null) {
            Debug.LogError("Failed to load the specified language: " + path +
                                " Please check if the .xml file is localized on the Resources folder");
            return;
        }

        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.LoadXml(resource.text);

        XmlElement fileRoot = doc["resources"];
        // The table is cleared before the root check, so a file with no "resources" root leaves it
        // empty, and the next GetString reloads "pt-br".
        _strings.Clear();

        if (fileRoot != null) {
            foreach (XmlNode c in fileRoot) {
                if (c.NodeType == XmlNodeType.Comment) continue;
                var e = (XmlElement)c;
                // A repeated id makes Add throw, which ends the load partway and keeps the entries
                // already added.
                _strings.Add(e.GetAttribute("id"), e.InnerText);
            }

            // Listeners run only after the new strings are in place, so they can read them right
            // away.
            if (langUpdate != null) {
                langUpdate();
            }
        } else {
            Debug.LogError("Failed to load the specified language: " + path +
                                " Please check if the .xml file is localized on the Resources folder");
        }
    }


    public static string GetString(string id) {
        // Something went wrong on get language
        if (_strings == null) {
            SetLanguage("pt-br");
        }

        if (_strings.Count == 0) {
            SetLanguage("pt-br");
        }

        // Error
        if (!_strings.ContainsKey(id)) {
            // A missing id is logged and yields an empty string instead of an exception.
            Debug.LogError("The specified id cannot be found in the actual dictionary: " + id);
            return string.Empty;
        }

        return _strings[id];
    }

    public static bool ContainsString(string id) {
        return _strings.ContainsKey(id);
    }

    private static Dictionary<string, string> _strings = new Dictionary<string, string>();
}
