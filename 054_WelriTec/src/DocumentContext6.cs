/*
 * Keeps a per-document font table in four parts: an ordered list of Font2 entries, a
 * case-insensitive map from each entry's jbz() key to its list position, a list of names appended
 * once per add, and a case-insensitive map from alternate names to positions. GetIndex resolves a
 * name through the primary map, then the alternate map, and adds a new Font2 when neither matches.
 * AddEntry is the single path that fills all four parts, and it also writes alternates into the
 * document's FontSubstitutionTable. ImportFromDictionary rebuilds the table in sorted key order by
 * calling SortNames, RebuildFromIndexes and AddNames in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Interface;

internal class DocumentContext6 : WelriTec.OwnerHolder, IEnumerable
{
    #region Fields

    /// <summary>
    /// Entries in insertion order; a position in this list is the index that GetIndex and AddEntry
    /// return.
    /// </summary>
    private List<Font2> fonts;
    private Dictionary<string, int> fontIndexes;
    /// <summary>
    /// Gets one name appended on every AddEntry call, including calls that merge into an existing
    /// entry, and GetName and GetNameOrEmpty index this list rather than fonts.
    /// </summary>
    private List<string> fontNames;
    /// <summary>
    /// The first entry to claim an alternate name keeps it; later entries with the same alternate
    /// do not overwrite the mapping.
    /// </summary>
    private Dictionary<string, int> alternateIndexes;

    #endregion

    #region Accessors

    public int Count
    {
        get
        {
            return fonts.Count;
        }
    }

    #endregion

    #region Operators

    /// <summary>
    /// Returns null for an unknown name instead of throwing; the lookup ignores case and does not
    /// consult alternate names.
    /// </summary>
    public Font2 this[string name]
    {
        get
        {
            if (fontIndexes.ContainsKey(name))
            {
                return this[fontIndexes[name]];
            }
            return null;
        }
    }

    public Font2 this[int index]
    {
        get
        {
            return fonts[index];
        }
    }

    #endregion

    #region Methods

    // Public Methods
    public IEnumerator GetEnumerator()
    {
        return fonts.GetEnumerator();
    }

    public bool Contains(string name)
    {
        return fontIndexes.ContainsKey(name);
    }

    public DocumentContext6(WelriTec.Document document) : base(document)
    {
        Initialize();
    }

    // Internal Methods
    internal int GetIndex(string name)
    {
        // int.MinValue marks a miss, since real positions are never negative. A miss appends a new
        // Font2 built from the name, so asking for an unknown name grows the table.
        int index;
        if (fontIndexes.ContainsKey(name))
        {
            index = fontIndexes[name];
        }
        else if (alternateIndexes.ContainsKey(name))
        {
            index = alternateIndexes[name];
        }
        else
        {
            index = int.MinValue;
        }
        if (index == int.MinValue)
        {
            return AddEntry(new Font2(Document, name));
        }
        return index;
    }

    internal string GetName(int index)
    {
        // An empty table first gets a default entry, and because AddEntry always appends to
        // fontNames, index 0 is valid afterwards.
        if (fonts.Count == 0)
        {
            AddEntry(new Font2(Document,
                WelriTec.BookmarkStart.b("", 8)));
        }
        // Out-of-range indexes fall back to the first name: with three names, GetName(-1) and
        // GetName(3) both return fontNames[0].
        if ((index < 0) || (index >= fontNames.Count))
        {
            index = 0;
        }
        return fontNames[index];
    }

    internal string GetNameOrEmpty(int index)
    {
        if (fonts.Count == 0)
        {
            AddEntry(new Font2(Document,
                WelriTec.BookmarkStart.b("", 16)));
        }
        // Unlike GetName, an out-of-range index yields string.Empty instead of the first name.
        if ((index < 0) || (index >= fontNames.Count))
        {
            return string.Empty;
        }
        return fontNames[index];
    }

    internal int AddEntry(Font2 font)
    {
        // index stays 0 when the key is null or empty, so such a font is not stored in fonts, but
        // its name and alternates are still recorded against position 0.
        int index = 0;
        // An existing key, matched ignoring case, merges the incoming font into the stored entry
        // through jcc instead of adding a second entry.
        if (Contains(font.jbz()))
        {
            index = fontIndexes[font.jbz()];
            fonts[index].jcc(font);
        }
        else if (!string.IsNullOrEmpty(font.jbz()))
        {
            // Stores the value returned by jcm() rather than the passed font, then reads its
            // position back with IndexOf.
            Font2 entry = font.jcm();
            fonts.Add(entry);
            index = fonts.IndexOf(entry);
            fontIndexes[font.jbz()] = index;
        }
        fontNames.Add(font.jbz());
        // Each alternate is also written to FontSubstitutionTable under this font's key, so when
        // there are several alternates the table ends up holding the last one.
        foreach (string alternateName in font.jck())
        {
            if (!alternateIndexes.ContainsKey(alternateName))
            {
                alternateIndexes[alternateName] = index;
            }
            if (m_doc.FontSubstitutionTable.ContainsKey(font.jbz()))
            {
                m_doc.FontSubstitutionTable[font.jbz()] = alternateName;
            }
            else
            {
                m_doc.FontSubstitutionTable.Add(font.jbz(), alternateName);
            }
        }
        return index;
    }

    internal void AddRange(DocumentContext6 other)
    {
        // Entries from other are added in other's order after any entries already here; keys that
        // already exist merge rather than add.
        foreach (Font2 font in other)
        {
            AddEntry(font);
        }
    }

    internal void ImportFromDictionary(Dictionary<string, int> table)
    {
        // Only the keys of table are used, and its int values are ignored. For example, with A at
        // 0 and B at 1 and keys {"b","c","a"}, the result is A at 0, B at 1 and a new C at 2.
        // Fonts whose keys are absent from table are dropped. SortNames must run first because it
        // reads the maps that RebuildFromIndexes clears.
        List<string> newNames = new List<string>();
        List<int> newIndexes = new List<int>();
        SortNames(table, newNames, newIndexes);
        RebuildFromIndexes(newIndexes);
        AddNames(newNames);
    }

    internal DocumentContext6 Clone()
    {
        // The clone is built with a null document and receives every entry through AddEntry, so
        // each stored entry is what jcm() returns.
        DocumentContext6 clone = new DocumentContext6(null);
        clone.AddRange(this);
        return clone;
    }

    // Private Methods
    /// <summary>
    /// initialize internal members
    /// </summary>
    private void Initialize()
    {
        fonts = new List<Font2>();
        fontNames = new List<string>();
        // Both maps ignore case, so "Name" and "NAME" resolve to one entry. RebuildFromIndexes
        // also calls this method to discard the current contents.
        fontIndexes = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        alternateIndexes = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Sort the elements by name alphabetically.
    /// </summary>
    private void SortNames(Dictionary<string, int> elementTable, List<string> sortedList, List<int> idxs)
    {
        List<string> strSortedList = new List<string>();
        foreach (string name in elementTable.Keys)
        {
            strSortedList.Add(name);
        }
        // Sorting uses the default string comparer, which is culture-sensitive, while the lookups
        // below ignore case.
        strSortedList.Sort();
        foreach (string nextName in strSortedList)
        {
            int index;
            if (fontIndexes.ContainsKey(nextName))
            {
                index = fontIndexes[nextName];
            }
            else if (alternateIndexes.ContainsKey(nextName))
            {
                index = alternateIndexes[nextName];
            }
            else
            {
                index = int.MinValue;
            }
            // A name with no match, or one that resolves to a position already collected, is
            // queued in sortedList to be added as new. Otherwise its position is kept once in
            // idxs, in sorted-name order.
            if (index == int.MinValue || idxs.Contains(index))
            {
                sortedList.Add(nextName);
            }
            else
            {
                idxs.Add(index);
            }
        }
    }

    private void RebuildFromIndexes(List<int> newIdxs)
    {
        // The old list is held before Initialize replaces all four structures, so indexes from
        // SortNames still address the previous entries; re-adding them in idxs order renumbers
        // them from 0.
        List<Font2> oldFonts = fonts;
        Initialize();
        foreach (int index in newIdxs)
        {
            AddEntry(oldFonts[index]);
        }
    }

    private void AddNames(List<string> newSortedList)
    {
        foreach (string name in newSortedList)
        {
            // Each name becomes a fresh Font2 appended after the rebuilt entries, or is merged if
            // its key now exists.
            AddEntry(new Font2(Document, name));
        }
    }

    #endregion
}
