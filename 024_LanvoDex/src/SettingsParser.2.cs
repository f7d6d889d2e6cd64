/*
 * Parses key{value} settings into a shared Hashtable and looks values up by prefixed key, so
 * ParseSettings must fill entries before LookupValue finds anything.
 */
using System.Collections;

internal class SettingsParser
{
    internal string LookupValue(string msg)
    {
        foreach (System.Collections.DictionaryEntry item in entries)
        {
            string key = item.Key.ToString();
            if (!key.StartsWith("temp_string"))
                continue;

            if (msg == key.Remove(0, 1))
                return item.Value.ToString();
        }
        return "";

    }

    internal void ParseSettings(string msg)
    {
        // Example: "a{1} b{2} a{3}" stores a=1 and b=2. The later a is skipped, and chunks without
        // '{' are ignored.
        foreach (string val in msg.Split('}'))
        {
            string[] tmp = val.Split('{');
            if (tmp.Length <= 1)
                continue;
            if (entries.ContainsKey(tmp[0].Trim()))
                continue;
            entries.Add(tmp[0].Trim(), tmp[1].Trim());
        }
    }

    internal Hashtable entries = new Hashtable();
}
