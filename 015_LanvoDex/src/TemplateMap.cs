/*
 * Splits text at '}' and '{' into a table of names and bodies, then finds a body by name among
 * prefixed keys.
 */
using System;
using System.Collections;

internal class TemplateMap
{
    internal Hashtable entries = new Hashtable();

    internal void ParseEntries(string text)
    {
        string[] cssList = text.Split(new char[] { '}' });
        foreach (string p in cssList)
        {
            string[] pair = p.Split(new char[] { '{' });
            if (pair.Length <= 1)
            {
                continue;
            }

            // The first occurrence of a name wins.
            if (!entries.ContainsKey(pair[0].Trim()))
            {
                entries.Add(pair[0].Trim(), pair[1].Trim());
            }
        }
    }

    internal string ResolveName(string name)
    {
        foreach (System.Collections.DictionaryEntry csskvp in entries)
        {
            string key = csskvp.Key.ToString();
            if (!key.StartsWith(LanvoDex.Actions.PdfNamedAction.b("\u200D", 17)))
            {
                continue;
            }

            // Drops the key's first character before comparing.
            if (name == key.Remove(0, 1))
            {
                string val = csskvp.Value.ToString();
                return val;
            }
        }

        // Empty when nothing matches.
        return "";
    }
}
