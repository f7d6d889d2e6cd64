/*
 * Holds named settings in a sorted list keyed by lowercased names, fills it from text split on
 * semicolons and colons, and writes it back out as text. The setters and ParseEntries all store
 * through the string indexer, so every key is lowercased and a repeated name replaces the earlier
 * value. Serialize writes a copy built by GetOutputEntries, which merges the four side entries
 * into one shorthand entry or folds them into an existing one, so the store itself is left
 * unchanged.
 */
using System.Collections;
using System.Text;

internal class SettingsStore
{
    //Constants

    private const int Top = 0;
    private const int Right = 1;
    private const int Bottom = 2;
    private const int Left = 3;


    //Variables

    private static readonly char[] TrimChars;
    /// <summary>
    /// Always used as a SortedList, so keys stay sorted and the int indexer and KeyAt walk them in
    /// that sorted order.
    /// </summary>
    private readonly SortedEntries entries = new SortedEntries();


    //Constructors

    internal SettingsStore()
    {
    }
    internal SettingsStore(string text)
    {
        ParseEntries(text);
    }


    //Properties

    internal CssValue this[string name]
    {
        get
        {
            // A missing name gives null, because the SortedList indexer returns null for an absent
            // key; GetValueText depends on this.
            return (CssValue)((SortedList)entries)[name.ToLower()];
        }
        set
        {
            ((SortedList)entries)[name.ToLower()] = value;
        }
    }
    internal CssValue this[int index]
    {
        get
        {
            return (CssValue)((SortedList)entries).GetByIndex(index);
        }
    }
    internal int Count
    {
        get
        {
            return ((SortedList)entries).Count;
        }
    }


    //Methods



    internal void ParseEntries(string text)
    {
        string[] parts;

        parts = text.Split(';');
        foreach (string part in parts)
        {
           ParseEntry(part);
        }
    }
    internal void CopyFrom(SettingsStore other)
    {
        int count = other.Count;
        for (int i = 0; i < count; i++)
        {
            // Goes through the string indexer, so names already present here are overwritten and
            // names found only here are kept.
            this[other.KeyAt(i)] = other[i];
        }
    }
    internal void SetEncodedValue(string name,string value)
    {
        // Input without text leaves any existing entry in place rather than removing it.
        if (StringHelper.HasText(value))
        {
            this[name] = CssValue.FromIdentifier(value);
            return;
        }
    }
    internal void SetValue(string name,string value)
    {
        if (StringHelper.HasText(value))
        {
            this[name] = CssValue.FromString(value);
            return;
        }
    }
    internal void SetNumber(string name,double value)
    {
        this[name] = CssValue.FromNumber(value);
    }
    internal void SetNumberInvariant(string name,double value)
    {
        this[name] = CssValue.FromNumberInvariant(value);
    }

    internal string GetValueText(string name)
    {
        CssValue value;

        value = this[name];
        if (value == null)
        {
            return string.Empty;
        }
        return value.GetString();
    }
    internal string Serialize(bool ordered)
    {
        // An empty store returns an empty string without building the merged copy.
        if (((SortedList)entries).Count == 0)
        {
            return "";
        }
        StringBuilder stringBuilder = new StringBuilder();
        WriteEntries(stringBuilder, ordered);
        return stringBuilder.ToString();
    }
    private void WriteEntries(StringBuilder builder,bool ordered)
    {
        bool first;
        SortedList list;
        if (((SortedList)entries).Count == 0)
        {
            return;
        }
        list = GetOutputEntries(ordered);
        first = true;
        foreach (DictionaryEntry dictionaryEntry in list)
        {
            if (first)
            {
                first = false;
            }
            else
            {
                builder.Append("");
            }
            WriteEntry((string)dictionaryEntry.Key,(CssValue)dictionaryEntry.Value,builder);
        }
    }

    internal string KeyAt(int index)
    {
        return (string)((SortedList)entries).GetKey(index);
    }
    internal void Remove2(string name)
    {
        ((SortedList)entries).Remove(name.ToLower());
    }


    //Helpers

    private void ParseEntry(string entry)
    {
        int separator;

        // Only the first colon splits, so "a: b:c" gives name "a" and value "b:c". A part with no
        // colon is dropped, such as the empty piece after the trailing semicolon in "x:1;".
        separator = entry.IndexOf(':');
        if (separator >= 0)
        {
            int num = separator;
            string text = TrimText(entry.Substring(0,num));
            int num2 = separator + 1;
            int num3 = entry.Length - num2;
            string text2 = TrimText(entry.Substring(num2,num3));
            // Both sides must still have text after trimming, so "a:" or ": b" is ignored.
            if (StringHelper.HasText(text) && StringHelper.HasText(text2))
            {
                this[text] = CssValue.FromDeclaration(text,text2);
            }
        }
    }
    private static string TrimText(string text)
    {
        return text.Trim(TrimChars);
    }
    private static void WriteEntry(string name,CssValue value,StringBuilder builder)
    {
        builder.Append(name);
        builder.Append(": ");
        value.WriteTo(builder);
    }
    private SortedList GetOutputEntries(bool ordered)
    {
        EntityList sides;
        string[] sideKeys;
        int found;
        CssValue shorthand;

        sideKeys = new string[4] {"",
        "",
        "",
        ""};
        // Works on a copy so that the merge below never changes the stored entries.
        SortedEntries result = new SortedEntries(true);
        foreach (DictionaryEntry dictionaryEntry in (SortedList)entries)
        {
            ((SortedList)result).Add(dictionaryEntry.Key, dictionaryEntry.Value);
        }
        sides = new EntityList();
        // sides gets one slot per key in key order, null where the key is absent, so slot s lines
        // up with the Top..Left constants that GetSideValue uses.
        found = CollectSides(sideKeys,result,sides);
        // Nothing changes unless at least one side entry exists. Without a shorthand entry, the
        // sides merge only when all four exist; otherwise they stay as separate entries.
        if (found != 0)
        {
            shorthand = ((SortedList)result)[""] as CssValue;
            if (shorthand != null)
            {
                // A side given on its own wins: its separate entry is removed and its value is
                // kept. Missing sides are taken from the shorthand, which is then replaced by the
                // combined four-value list.
                for (int s = 0; s < sides.Count; s++)
                {
                    if (sides[s] != null)
                    {
                        ((SortedList)result).Remove(sideKeys[s]);
                    }
                    else
                    {
                        sides[s] = GetSideValue(shorthand,s);
                    }
                }
                ((SortedList)result)[""] = CssValue.FromValues(sides);
            }
            else if (found == sideKeys.Length)
            {
                ((SortedList)result).Add("", CssValue.FromValues(sides));
                for (int i = 0; i < sideKeys.Length; i++)
                {
                    ((SortedList)result).Remove(sideKeys[i]);
                }
            }
        }
        if (ordered)
        {
            // Re-sorts the copy with KeyComparer for output; otherwise the copy's own order is
            // returned.
            return new SortedList(result,new KeyComparer());
        }
        return result;
    }
    private static int CollectSides(string[] keys,SortedEntries source,EntityList target)
    {
        int num = 0;
        foreach (string key in keys)
        {
            CssValue value = ((SortedList)source)[key] as CssValue;
            target.Add(value);
            if (value != null)
            {
                num++;
            }
        }
        return num;
    }
    private static CssValue GetSideValue(CssValue shorthand,int side)
    {
        EntityList values;

        // A shorthand that is not a list applies to every side, and so does a one-item list.
        values = shorthand.GetList();
        if (values == null)
        {
            return shorthand;
        }
        if (values.Count == 1)
        {
            return values[0];
        }
        // Missing values repeat the opposite side. With two values [a, b], Bottom is a and Left is
        // b. With three values [a, b, c], Bottom is c and Left is b.
        switch (side)
        {
            case Top:
                return values[0];
            case Right:
                return values[1];
            case Bottom:
                return values.Count == 2 ? values[0] : values[2];
            case Left:
                return (values.Count == 2 || values.Count == 3) ? values[1] : values[3];
        }
        return null;
    }
    static SettingsStore()
    {
        // Whitespace that is removed from both ends of each parsed name and value.
        TrimChars = new char[5] {' ',
        '\r',
        '\n',
        '\t',
        '\f'};
    }
}
