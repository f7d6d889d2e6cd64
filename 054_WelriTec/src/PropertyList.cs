/*
 * Holds style-like declarations as name/value pairs in an AttributeMap keyed by lowercased name,
 * and converts them to and from text. Parsing splits text into semicolon-separated "name: value"
 * declarations and stores each one as a StyleValue. Serialize writes the entries as name=value
 * items separated by carriage returns, and can sort them with KeyComparer. Before writing,
 * GetSortedEntries combines four per-side keys into one compact value. That value goes into an
 * existing "$styleid" entry, or into a new "$base" entry when all four keys are present.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Text;
[DefaultMember("Item")]
internal class PropertyList
{
    /// <summary>
    /// These side indices match the positions in the key array of GetSortedEntries, so collected
    /// value i is read back as side i by GetSide.
    /// </summary>
    private const int SideTop = 0;
    private const int SideRight = 1;
    private const int SideBottom = 2;
    private const int SideLeft = 3;
    private static readonly char[] TrimChars;
    /// <summary>
    /// SetEntry always stores keys lowercased, so lookups through GetEntry and Remove ignore case.
    /// </summary>
    private readonly AttributeMap entries = new AttributeMap();
    internal PropertyList()
    {
    }
    internal PropertyList(string text)
    {
        this.Parse(text);
    }
    internal void Parse(string text)
    {
        // Each piece is parsed on its own, so empty pieces and a trailing semicolon fall through
        // ParseDeclaration without effect.
        string[] array = text.Split(new char[] { ';' });
        foreach (string declaration in array)
        {
            this.ParseDeclaration(declaration);
        }
    }
    internal void CopyFrom(PropertyList other)
    {
        int index = other.EntryCount();
        // Walks from the last index down to 0. Each entry of other overwrites any entry here with
        // the same lowercased name, and entries found only in this list are kept.
        while (--index >= 0)
        {
            this.SetEntry(other.GetKeyAt(index), other.GetEntryAt(index));
        }
    }
    internal void SetParsed(string name, string value)
    {
        // Values rejected by StringHelper.HasText are ignored, so any earlier entry under the same
        // name stays in place.
        if (!StringHelper.HasText(value))
        {
            return;
        }
        this.SetEntry(name, StyleValue.FromText(value));
    }
    internal void SetValue(string name, string value)
    {
        if (!StringHelper.HasText(value))
        {
            return;
        }
        this.SetEntry(name, StyleValue.FromQuotedText(value));
    }
    internal void SetDouble(string name, double value)
    {
        this.SetEntry(name, StyleValue.FromNumber(value));
    }
    internal void SetDoubleInvariant(string name, double value)
    {
        this.SetEntry(name, StyleValue.FromNumber(value));
    }
    internal string GetText(string name)
    {
        StyleValue value = this.GetEntry(name);
        if (value == null)
        {
            // A missing name yields an empty string, never null.
            return string.Empty;
        }
        return value.GetText();
    }
    internal string Serialize(bool sorted)
    {
        if (this.entries.Count == 0)
        {
            return "";
        }
        StringBuilder stringBuilder = new StringBuilder();
        this.AppendEntries(stringBuilder, sorted);
        return stringBuilder.ToString();
    }
    private void AppendEntries(StringBuilder builder, bool sorted)
    {
        if (this.entries.Count == 0)
        {
            return;
        }
        // Entries are joined by a single carriage return with no trailing separator, so two
        // entries produce name=value, "\r", then the second name=value.
        SortedList list = this.GetSortedEntries(sorted);
        bool first = true;
        foreach (DictionaryEntry entry in list)
        {
            if (first)
            {
                first = false;
            }
            else
            {
                builder.Append("\r");
            }
            PropertyList.AppendEntry((string)entry.Key, (StyleValue)entry.Value, builder);
        }
    }
    internal string GetKeyAt(int index)
    {
        return (string)this.entries.GetKey(index);
    }
    internal void Remove(string name)
    {
        this.entries.Remove(name.ToLower());
    }
    private void ParseDeclaration(string declaration)
    {
        // Only the first colon splits the declaration, so "font: a:b" gives name "font" and value
        // "a:b". Text with no colon is dropped.
        int colon = declaration.IndexOf(':');
        if (colon < 0)
        {
            return;
        }
        string name = PropertyList.TrimValue(declaration.Substring(0, colon));
        int start = colon + 1;
        int length = declaration.Length - start;
        string value = PropertyList.TrimValue(declaration.Substring(start, length));
        // A declaration whose trimmed name or value is blank is skipped, leaving existing entries
        // unchanged.
        if (!StringHelper.HasText(name))
        {
            return;
        }
        if (!StringHelper.HasText(value))
        {
            return;
        }
        this.SetEntry(name, StyleValue.Parse(name, value));
    }
    private static string TrimValue(string text)
    {
        return text.Trim(PropertyList.TrimChars);
    }
    private static void AppendEntry(string name, StyleValue value, StringBuilder builder)
    {
        builder.Append(name);
        builder.Append('=');
        value.AppendTo(builder);
    }
    private SortedList GetSortedEntries(bool sorted)
    {
        string[] keys = new string[] { "$stydecl", "$uitype", "$basis", "$uistd" };
        // The merge works on a copy, so removing or replacing keys here never changes the stored
        // entries.
        AttributeMap map = new AttributeMap(true);
        foreach (DictionaryEntry entry in this.entries)
        {
            map.Add(entry.Key, entry.Value);
        }
        ItemList2 values = new ItemList2();
        // Returns how many of the four keys are present. values always holds four slots in key
        // order, with null where a key is absent.
        int found = PropertyList.CollectValues(keys, map, values);
        if (found != 0)
        {
            // If "$styleid" exists, each present per-side key is removed and keeps its own value.
            // Each absent side is filled from the existing "$styleid" value, and the four results
            // replace it.
            StyleValue shorthand = map["$styleid"] as StyleValue;
            if (shorthand != null)
            {
                for (int i = 0; i < values.Count; i++)
                {
                    if (values.GetItemAt(i) != null)
                    {
                        map.Remove(keys[i]);
                    }
                    else
                    {
                        values.SetItemAt(i, PropertyList.GetSide(shorthand, i));
                    }
                }
                map["$styleid"] = StyleValue.Compact(values);
            }
            else if (found == keys.Length)
            {
                map.Add("$base", StyleValue.Compact(values));
                for (int i = 0; i < keys.Length; i++)
                {
                    map.Remove(keys[i]);
                }
            }
        }
        if (sorted)
        {
            return new SortedList(map, new KeyComparer());
        }
        // When unsorted, the merged map itself is returned and keeps its own ordering.
        return map;
    }
    private static int CollectValues(string[] keys, AttributeMap map, ItemList2 values)
    {
        int count = 0;
        foreach (string key in keys)
        {
            StyleValue value = map[key] as StyleValue;
            values.Add(value);
            if (value != null)
            {
                count++;
            }
        }
        return count;
    }
    private static StyleValue GetSide(StyleValue value, int side)
    {
        // A value with no list applies to every side, and a one-item list does the same.
        ItemList2 array = value.GetList();
        if (array == null)
        {
            return value;
        }
        if (array.Count == 1)
        {
            return array.GetItemAt(0);
        }
        switch (side)
        {
            case SideTop:
                return array.GetItemAt(0);
            case SideRight:
                return array.GetItemAt(1);
            case SideBottom:
                // With two items, bottom reuses the first item. So [a, b] gives bottom a. With
                // three items [a, b, c], left reuses b and bottom is c.
                if (array.Count == 2)
                {
                    return array.GetItemAt(0);
                }
                return array.GetItemAt(2);
            case SideLeft:
                if (array.Count == 3)
                {
                    return array.GetItemAt(1);
                }
                return array.GetItemAt(3);
            default:
                return null;
        }
    }
    internal StyleValue GetEntry(string name)
    {
        return (StyleValue)this.entries[name.ToLower()];
    }
    internal void SetEntry(string name, StyleValue value)
    {
        this.entries[name.ToLower()] = value;
    }
    internal StyleValue GetEntryAt(int index)
    {
        return (StyleValue)this.entries.GetByIndex(index);
    }
    internal int EntryCount()
    {
        return this.entries.Count;
    }
    static PropertyList()
    {
        // Leading and trailing spaces, carriage returns, line feeds, tabs and form feeds are
        // removed from declaration names and values.
        PropertyList.TrimChars = new char[]
		{
			' ',
			'\r',
			'\n',
			'\t',
			'\f'
		};
    }
}
