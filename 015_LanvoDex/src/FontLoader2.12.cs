internal partial class FontLoader2
{
    /// <summary>
    /// Loops while the name still contains the marker string. Each pass reads the character after
    /// the first backslash. If the lookup table maps that character, the pass applies one of eight
    /// replacements and restarts the check; otherwise the marker is removed.
    /// </summary>
    private string ResolveFontName(string fontName)
    {
        while (fontName.Contains(LanvoDex.Actions.PdfNamedAction.b("", 15)))
        {
            int index = fontName.IndexOf('\\');
            string next = string.Empty;
            // Guards against a backslash at the end of the name, where no following character
            // exists.
            if (index + 1 < fontName.Length)
            {
                next = fontName.Substring(index + 1, 1);
            }

            if (next != null)
            {
                // Built on first need and kept in the static SymbolTables.apce, so later calls and
                // other FontLoader2 instances reuse the same table.
                if (SymbolTables.apce == null)
                {
                    System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(8);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 0);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 1);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 2);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 3);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 4);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 5);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 6);
                    table.Add(LanvoDex.Actions.PdfNamedAction.b("", 15), 7);
                    SymbolTables.apce = table;
                }

                int code;
                // The mapped code selects one replacement, and continue goes back to the while
                // condition, so the whole name is checked again after each change.
                if (SymbolTables.apce.TryGetValue(next, out code))
                {
                    switch (code)
                    {
                        case 0:
                            fontName = fontName.Replace(LanvoDex.Actions.PdfNamedAction.b("", 15), LanvoDex.Actions.PdfNamedAction.b("", 15));
                            continue;
                        case 1:
                            fontName = fontName.Replace(LanvoDex.Actions.PdfNamedAction.b("", 15), LanvoDex.Actions.PdfNamedAction.b("", 15));
                            continue;
                        case 2:
                            fontName = fontName.Replace(LanvoDex.Actions.PdfNamedAction.b("", 15), LanvoDex.Actions.PdfNamedAction.b("", 15));
                            continue;
                        case 3:
                            fontName = fontName.Replace(LanvoDex.Actions.PdfNamedAction.b("", 15), LanvoDex.Actions.PdfNamedAction.b("", 15));
                            continue;
                        case 4:
                            fontName = fontName.Replace(LanvoDex.Actions.PdfNamedAction.b("", 15), LanvoDex.Actions.PdfNamedAction.b("", 15));
                            continue;
                        case 5:
                            fontName = fontName.Replace(LanvoDex.Actions.PdfNamedAction.b("", 15), LanvoDex.Actions.PdfNamedAction.b("", 15));
                            continue;
                        case 6:
                            fontName = fontName.Replace(LanvoDex.Actions.PdfNamedAction.b("", 15), LanvoDex.Actions.PdfNamedAction.b("", 15));
                            continue;
                        case 7:
                            fontName = fontName.Replace(LanvoDex.Actions.PdfNamedAction.b("", 15), LanvoDex.Actions.PdfNamedAction.b("", 15));
                            continue;
                    }
                }
            }

            // Reached when the character after the backslash has no table entry.
            fontName = fontName.Replace(LanvoDex.Actions.PdfNamedAction.b("", 15), "");
        }

        return fontName;
    }

    /// <summary>
    /// True only when the viewer font carries embedded file data: either a TTFFont with a non-null
    /// fontFile, or a Type0Font whose first descendant is such a TTFFont. Any other font type, or
    /// no viewer, gives false.
    /// </summary>
    private bool IsUnicodeFont()
    {
        if (FontViewer == null)
        {
            return false;
        }

        if (FontViewer is LanvoDex.General.Render.Font.TTFFont)
        {
            LanvoDex.General.Render.Font.TTFFont trueTypeFont = FontViewer as LanvoDex.General.Render.Font.TTFFont;
            if (trueTypeFont.fontFile == null)
            {
                return false;
            }
            return true;
        }

        if (!(FontViewer is LanvoDex.General.Render.Font.Type0Font))
        {
            return false;
        }

        LanvoDex.General.Render.Font.Type0Font compositeFont = FontViewer as LanvoDex.General.Render.Font.Type0Font;
        // Only the first descendant is checked; the as cast gives null when it is not a TTFFont,
        // which leads to false below.
        LanvoDex.General.Render.Font.TTFFont descendant = compositeFont.DescendantFonts[0] as LanvoDex.General.Render.Font.TTFFont;
        if (descendant == null)
        {
            return false;
        }

        if (descendant.fontFile == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Built by ParseCMap on first read and cached; if ParseCMap returns null, the next read parses
    /// again.
    /// </summary>
    internal System.Collections.Generic.Dictionary<double, string> CodeNames
    {
        get
        {
            if (codeNames == null)
            {
                codeNames = ParseCMap();
            }
            return codeNames;
        }
    }

    /// <summary>
    /// Filled from GetResourceFonts on first read and cached in the same way as CodeNames.
    /// </summary>
    internal System.Collections.Generic.Dictionary<string, string> FontAliases
    {
        get
        {
            if (fontAliases == null)
            {
                fontAliases = GetResourceFonts();
            }
            return fontAliases;
        }
    }

    internal string BaseFontName
    {
        get { return baseFontName; }
    }

    /// <summary>
    /// Resolved lazily through the parameterless ResolveFontName overload. SetFontName replaces the
    /// cached value, and setting it to null makes the next read resolve again.
    /// </summary>
    public string FontName
    {
        get
        {
            if (fontName == null)
            {
                fontName = ResolveFontName();
            }
            return fontName;
        }
    }

    public void SetFontName(string value)
    {
        fontName = value;
    }

    public bool IsEmbedded
    {
        get { return isEmbedded; }
    }

    public void SetEmbedded(bool value)
    {
        isEmbedded = value;
    }

    /// <summary>
    /// While the cached entry's Value is null, each read returns the result of ResolveEntry rather
    /// than the field.
    /// </summary>
    public System.Collections.Generic.KeyValuePair<string, string> DefaultEntry
    {
        get
        {
            if (defaultEntry.Value == null)
            {
                return ResolveEntry();
            }
            return defaultEntry;
        }
    }

    /// <summary>
    /// Backed by hasViewer and changed only through SetSymbolic.
    /// </summary>
    internal bool IsSymbolic
    {
        get { return hasViewer; }
    }

    internal void SetSymbolic(bool value)
    {
        hasViewer = value;
    }

    /// <summary>
    /// Also true when FontViewer is null, because the is test returns false for null.
    /// </summary>
    internal bool IsNotType3Font
    {
        get { return !(FontViewer is LanvoDex.General.Render.Font.Type3Font); }
    }

    /// <summary>
    /// Runs once before the type is first used. DefaultFontName becomes the system directory
    /// followed by a string from PdfNamedAction.b, SyncRoot and KnownFonts start fresh, and
    /// FontNameMap starts as null.
    /// </summary>
    static FontLoader2()
    {
        DefaultFontName = System.Environment.SystemDirectory + LanvoDex.Actions.PdfNamedAction.b("", 1);
        FontNameMap = null;
        SyncRoot = new object();
        KnownFonts = new System.Collections.Generic.List<string>();
    }

    internal delegate void FontResolver(string name, FontLoader2 loader, string value, bool flag);
}

/// <summary>
/// Plain holder for a flag and a display name set by the constructor; both fields stay writable
/// afterward.
/// </summary>
internal class FontNameEntry
{
    internal bool IsLoaded;
    internal string DisplayName;
    public FontNameEntry(bool isLoaded, string displayName) { IsLoaded = isLoaded; DisplayName = displayName; }
}
