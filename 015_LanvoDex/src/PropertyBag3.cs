/*
 * Wraps a string-keyed dictionary in which Add and CopyFrom never overwrite an existing key, while
 * SetItem does; GetEntries returns the live dictionary itself, so changes made through it affect
 * the bag.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class PropertyBag3
{
    private Dictionary<string, object> entries = new Dictionary<string, object>();

    public Dictionary<string, object> GetEntries()
    {
        return entries;
    }

    public void Add(string A_0, object A_1)
    {
        int symbol = 15;
        // A FontLoader2 value gets the PdfNamedAction.b string appended to its key when the key
        // lacks it; a key equal to that string alone is rejected.
        if (A_1 is FontLoader2 && A_0.IndexOf(PdfNamedAction.b("", symbol)) < 0)
        {
            A_0 += PdfNamedAction.b("", symbol);
        }
        if (string.Equals(A_0, PdfNamedAction.b("", symbol)) || entries.ContainsKey(A_0))
        {
            return;
        }
        entries.Add(A_0, A_1);
    }

    public void Remove(string A_0)
    {
        entries.Remove(A_0);
    }

    public void CopyFrom(PropertyBag3 A_0)
    {
        int symbol = 11;
        foreach (KeyValuePair<string, object> item in A_0.GetEntries())
        {
            string key = item.Key;
            object value = item.Value;
            // Keys already present keep their own values, and FontLoader2 keys are copied without
            // the suffix rule that Add applies.
            if (!entries.ContainsKey(key) && !string.Equals(key, PdfNamedAction.b("", symbol)))
            {
                entries.Add(key, value);
            }
        }
    }

    public bool ContainsKey(string A_0)
    {
        return entries.ContainsKey(A_0);
    }

    public object GetItem(string A_0)
    {
        int symbol = 3;
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", symbol));
        }
        if (entries.ContainsKey(A_0))
        {
            return entries[A_0];
        }
        // A missing key returns null, as does a key stored with a null value through Add.
        return null;
    }

    public void SetItem(string A_0, object A_1)
    {
        int symbol = 7;
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", symbol));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", symbol));
        }
        entries[A_0] = A_1;
    }
}
