/// <summary>
/// Writes a collection of strings as an array
/// </summary>
internal class StringArrayWriter : System.Collections.Specialized.StringCollection
{
    /// <summary>
    /// Uses StringCollection's Count and indexer, so the strings are written in the order they were
    /// added.
    /// </summary>
    internal void WriteTo(PdfContentWriter buffer)
    {
        buffer.WriteAscii("[");

        for (int i = 0; i < base.Count; i++)
        {
            buffer.WriteAscii(base[i]);
            buffer.WriteAscii("]");
        }

        buffer.WriteAscii("]");
    }
}

/// <summary>
/// Predefined name and value pairs
/// </summary>
internal class ColorSpace2
{
    #region fields

    /// <summary>
    /// Both fields are set only by the constructor and exposed read-only through Name and Value.
    /// </summary>
    private string nameText;
    private string valueText;

    /// <summary>
    /// Each static instance is created once at type initialization, so every property read returns
    /// the same object and reference comparison holds.
    /// </summary>
    private static readonly ColorSpace2 primary = new ColorSpace2("F1", "'ßä");
    private static readonly ColorSpace2 secondary = new ColorSpace2("F2", "'Â¨»");
    private static readonly ColorSpace2 tertiary = new ColorSpace2("F3", "ïß¸");
    private static readonly ColorSpace2 quaternary = new ColorSpace2("F4", "'8G");
    /// <summary>
    /// Pairs the name "System" with an empty value.
    /// </summary>
    private static readonly ColorSpace2 empty = new ColorSpace2("System", string.Empty);

    #endregion

    #region Constructor

    /// <summary>
    /// Leaves both fields null, so Name and Value would return null.
    /// </summary>
    private ColorSpace2()
    {
    }

    /// <summary>
    /// Being protected, it lets derived types create pairs beyond the five predefined ones.
    /// </summary>
    protected ColorSpace2(string name, string value)
    {
        nameText = name;
        valueText = value;
    }

    #endregion

    #region Properties

    internal static ColorSpace2 Primary { 
        get{
            return primary;
        }
    }
    internal static ColorSpace2 Secondary { 
        get{
            return secondary;
        }
    }

    internal static ColorSpace2 Tertiary { 
        get{
            return tertiary;
        }
    }
    internal static ColorSpace2 Quaternary { 
        get{
            return quaternary;
        }
    }
    internal static ColorSpace2 Empty { 
        get{
            return empty;
        }
    }


    internal string Name { 
        get{
            return nameText;
        }
    }

    internal string Value { 
        get{
            return valueText;
        }
    }

    #endregion

}
