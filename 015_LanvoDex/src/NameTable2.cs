/// <summary>
/// Keeps font name strings keyed by language id in four hashtables: one each for family, subfamily,
/// full and PostScript names. SetName stores a non-empty value under its language and replaces any
/// earlier one; name ids with no table are dropped. GetLocalizedName prefers language 1033 and
/// otherwise returns some stored value. GetName turns a missing name into an exception, and
/// GetAllNames returns every language's value.
/// </summary>
internal class NameTable2
{
    private readonly System.Collections.Hashtable familyNames = new System.Collections.Hashtable();

    private readonly System.Collections.Hashtable fullNames = new System.Collections.Hashtable();

    private readonly System.Collections.Hashtable postScriptNames = new System.Collections.Hashtable();

    private readonly System.Collections.Hashtable subFamilyNames = new System.Collections.Hashtable();

    internal void SetName(LanvoDex.General.Paper.Drawing.Fonts.TrueType.NameString nameId, int languageId,
        string value)
    {
        System.Collections.Hashtable hashtable = default;
        // Values the IsNonEmpty check rejects return early and leave any stored name unchanged.
        if (DataUtilities.IsNonEmpty(value))
        {
            hashtable = GetTable(nameId);
        }
        else
        {
            return;
        }
        if (hashtable == null)
        {
            return;
        }
        // The key is the boxed int language id, which GetLocalizedName's lookup of 1033 must
        // match.
        hashtable[(object)languageId] = (object)value;
    }

    internal string GetName(LanvoDex.General.Paper.Drawing.Fonts.TrueType.NameString nameId)
    {
        string text = GetLocalizedName(nameId);
        // Unlike GetLocalizedName, this treats a missing name as an error.
        if (text == null)
        {
            throw
                new System.InvalidOperationException
                    (LanvoDex.Actions.PdfNamedAction.b("", 6));
        }
        return text;
    }

    internal string GetLocalizedName(LanvoDex.General.Paper.Drawing.Fonts.TrueType.NameString nameId)
    {
        System.Collections.Hashtable hashtable = GetTable(nameId);
        // A missing table, an empty table and a null value all end in null, so callers cannot tell
        // them apart.
        if (hashtable != null)
        {
            if (hashtable.Count > 0)
            {
                string text = (string)hashtable[(object)1033];
                if (text != null)
                {
                    return text;
                }
                // Hashtable enumeration order is unspecified, so without an entry for 1033 it is
                // unpredictable which language's value is returned.
                string text2 = (string)GetFirstValue(hashtable);
                if (text2 != null)
                {
                    return text2;
                }
                return null;
            }
            return null;
        }
        return null;
    }

    internal string[] GetAllNames(LanvoDex.General.Paper.Drawing.Fonts.TrueType.NameString nameId)
    {
        string[] array = default;
        int num = default;
        System.Collections.IEnumerator enumerator = default;
        System.Collections.Hashtable hashtable = GetTable(nameId);
        if (hashtable != null)
        {
            // The array is sized from Count, giving one slot per language in hashtable enumeration
            // order.
            array = new string[hashtable.Count];
            num = 0;
            enumerator = hashtable.Values.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    string text = (string)enumerator.Current;
                    array[num] = text;
                    num++;
                }
            }
            finally
            {
                System.IDisposable disposable = enumerator as System.IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            return array;
        }
        // Ids without a table yield an empty array rather than null.
        return new string[0];
    }

    private System.Collections.Hashtable
    GetTable(LanvoDex.General.Paper.Drawing.Fonts.TrueType.NameString nameId)
    {
        // FontId, Version and any other id map to null, so SetName drops them and the getters
        // report nothing.
        switch (nameId)
        {
            case LanvoDex.General.Paper.Drawing.Fonts.TrueType.NameString.FamilyName:
                return familyNames;
            case LanvoDex.General.Paper.Drawing.Fonts.TrueType.NameString.SubFamilyName:
                return subFamilyNames;
            case LanvoDex.General.Paper.Drawing.Fonts.TrueType.NameString.FontId:
                return null;
            case LanvoDex.General.Paper.Drawing.Fonts.TrueType.NameString.FullFontName:
                return fullNames;
            case LanvoDex.General.Paper.Drawing.Fonts.TrueType.NameString.Version:
                return null;
            case LanvoDex.General.Paper.Drawing.Fonts.TrueType.NameString.PostSciptName:
                return postScriptNames;
            default:
                return null;
        }
    }

    /// <summary>
    /// Returns the first value the hashtable enumerates, or null when it is empty.
    /// </summary>
    private static object GetFirstValue(System.Collections.Hashtable table)
    {
        System.Collections.IEnumerator enumerator = table.Values.GetEnumerator();
        try
        {
            if (enumerator.MoveNext())
            {
                return enumerator.Current;
            }
            return null;
        }
        finally
        {
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
}
