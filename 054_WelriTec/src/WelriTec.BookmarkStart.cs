/*
 * Keeps a list of CSS-style declarations keyed by lower-cased property name and converts it to and
 * from text. Parse splits text on semicolons and stores each name/value pair through the string
 * indexer. The setters store values only after a check on them. ToCssText goes through
 * GetDeclarations, which works on a copy and folds four per-side entries into one combined entry
 * when it can. It then joins the entries, with each name followed by a separator and its value,
 * and "; " between entries.
 */
using System;
using System.Collections;
using WelriTec;

internal class CssStyleDeclarations {
    private static readonly char[] TrimChars;
    /// <summary>
    /// Every access goes through the indexers or Remove, which lower-case the name, so lookups
    /// ignore case.
    /// </summary>
    private readonly bz declarations = new bz();

    internal CssStyleDeclarations()
    {
    }

    internal CssStyleDeclarations(string text)
    {
        Parse(text);
    }

    /// <summary>
    /// Null text throws at Split, and pieces without a colon are skipped. For example "color: red;
    /// margin:0;" yields "color: red", " margin:0" and an empty piece, which gives two entries.
    /// </summary>
    internal void Parse(string text)
    {
        string[] parts;
        string part;
        char[] separators;
        string[] items;
        int index;
        separators = new char[1]{ ';' };
        parts = text.Split(separators);
        items = parts;
        index = 0;
        while (index < items.Length)
        {
            part = items[index];
            ParseDeclaration(part);
            index++;
        }
    }

    internal void Merge(CssStyleDeclarations other)
    {
        // Walks other from its last index down. Each name replaces this list's entry, so other's
        // values win on a shared name.
        int index = other.Count;
        while (--index >= 0)
            this[other.GetName(index)] = other[index];
    }

    internal void SetValue(string name, string value)
    {
        // A value that fails sprᯛ.ᜋ leaves any existing entry under name untouched rather than
        // clearing it.
        if (!sprᯛ.ᜋ(value))
            return;
        this[name] = adc.ᜈ(value);
    }

    internal void SetRawValue(string name, string value)
    {
        if (!sprᯛ.ᜋ(value))
            return;
        this[name] = adc.ᜇ(value);
    }

    /// <summary>
    /// Unlike the string overloads, the numeric setters store without any check.
    /// </summary>
    internal void SetRawValue(string name, double value)
    {
        this[name] = adc.ᜁ(value);
    }

    internal void SetValue(string name, double value)
    {
        this[name] = adc.ᜀ(value);
    }

    internal string GetValueText(string name)
    {
        // A missing name gives an empty string, not null.
        adc value = this[name];
        if (value == null)
            return string.Empty;
        return value.ᜂ();
    }

    internal string ToCssText(bool sorted)
    {
        if (declarations.Count == 0)
            return "";
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        AppendTo(builder, sorted);
        return builder.ToString();
    }

    private void AppendTo(System.Text.StringBuilder builder, bool sorted)
    {
        if (declarations.Count == 0)
            return;
        SortedList list = GetDeclarations(sorted);
        bool first = true;
        // The "; " goes only between entries, never after the last one.
        foreach (DictionaryEntry entry in list)
        {
            if (!first)
                builder.Append("; ");
            else
                first = false;
            AppendDeclaration((string)entry.Key, (adc)entry.Value, builder);
        }
    }

    internal string GetName(int index)
    {
        return (string)declarations.GetKey(index);
    }

    internal void Remove(string name)
    {
        // Lower-cased to match the keys the indexer writes; a null name throws.
        declarations.Remove(name.ToLower());
    }

    private void ParseDeclaration(string text)
    {
        // Only the first colon splits, so "a:b:c" gives name "a" and value "b:c".
        int colon = text.IndexOf(':');
        if (colon < 0)
            return;
        int nameLength = colon;
        string name = TrimValue(text.Substring(0, nameLength));
        int valueStart = colon + 1;
        int valueLength = text.Length - valueStart;
        string value = TrimValue(text.Substring(valueStart, valueLength));
        // Both the trimmed name and the trimmed value must pass the check, or nothing is stored.
        if (!sprᯛ.ᜋ(name) || !sprᯛ.ᜋ(value))
            return;
        this[name] = adc.ᜀ(name, value);
    }

    private static string TrimValue(string text)
    {
        return text.Trim(TrimChars);
    }

    private static void AppendDeclaration(string name, adc value, System.Text.StringBuilder builder)
    {
        int key = 10;
        builder.Append(name);
        builder.Append(BookmarkStart.b("", key));
        value.ᜀ(builder);
    }

    private SortedList GetDeclarations(bool sorted)
    {
        string[] sideNames = new string[4]{ BookmarkStart.b("", 12), BookmarkStart.b("", 12), BookmarkStart.b("", 12), BookmarkStart.b("", 12) };
        // Entries are copied so that folding them here never changes declarations itself.
        bz result = new bz(true);
        IDictionaryEnumerator enumerator = declarations.GetEnumerator();
        while (enumerator.MoveNext())
        {
            DictionaryEntry entry = (DictionaryEntry)enumerator.Current;
            result.Add(entry.Key, entry.Value);
        }
        sprᬊ values = new sprᬊ();
        // Adds one slot per side name in order, null where missing, so the slot at index i always
        // belongs to sideNames[i].
        int found = CollectValues(sideNames, result, values);
        if (found != 0)
        {
            adc shorthand = result[BookmarkStart.b("", 12)] as adc;
            if (shorthand != null)
            {
                // With a combined entry present, each explicit side entry is removed and its value
                // kept, while each missing side is taken from the combined value; the combined
                // entry is then rebuilt from all four.
                int side = 0;
                while (side < values.Count)
                {
                    if (values.ᜀ(side) != null)
                        result.Remove(sideNames[side]);
                    else
                        values.ᜀ(side, GetSideValue(shorthand, side));
                    side++;
                }
                result[BookmarkStart.b("", 12)] = adc.ᜀ(values);
            }
            else if (found == sideNames.Length)
            {
                adc combined = adc.ᜀ(values);
                result.Add(BookmarkStart.b("", 12), combined);
                int index = 0;
                while (index < sideNames.Length)
                {
                    result.Remove(sideNames[index]);
                    index++;
                }
            }
        }
        if (sorted)
            return new SortedList(result, new aak());
        return result;
    }

    private static int CollectValues(string[] names, bz source, sprᬊ values)
    {
        int count = 0;
        string[] items = names;
        int index = 0;
        while (index < items.Length)
        {
            string name = items[index];
            adc value = source[name] as adc;
            values.Add(value);
            if (value != null)
                count++;
            index++;
        }
        return count;
    }

    private static adc GetSideValue(adc shorthand, int side)
    {
        sprᬊ parts = shorthand.ᜀ();
        // With no parts, the whole value stands for every side.
        if (parts == null)
            return shorthand;
        if (parts.Count == 1)
            return parts.ᜀ(0);
        // Follows the CSS rule for one to four values. With two parts, side 2 reuses part 0; with
        // three, side 3 reuses part 1. For example "1 2 3" gives 1, 2, 3, 2.
        switch (side)
        {
            case 0:
                return parts.ᜀ(0);
            case 1:
                return parts.ᜀ(1);
            case 2:
                if (parts.Count == 2)
                    return parts.ᜀ(0);
                return parts.ᜀ(2);
            case 3:
                if (parts.Count == 3)
                    return parts.ᜀ(1);
                return parts.ᜀ(3);
            default:
                return null;
        }
    }

    internal adc this[string name]
    {
        get
        {
            // ToLower uses the current culture, and a null name throws.
            return (adc)declarations[name.ToLower()];
        }
        set
        {
            declarations[name.ToLower()] = value;
        }
    }

    /// <summary>
    /// Positions follow the stored order, the same order GetName uses, so the two pair up by index.
    /// </summary>
    internal adc this[int index]
    {
        get
        {
            return (adc)declarations.GetByIndex(index);
        }
    }

    internal int Count
    {
        get
        {
            return declarations.Count;
        }
    }

    static CssStyleDeclarations()
    {
        // Trimming removes these characters from both ends of every name and value.
        TrimChars = new char[5]
        {
            ' ',
            '\r',
            '\n',
            '\t',
            '\f'
        };
    }
}
