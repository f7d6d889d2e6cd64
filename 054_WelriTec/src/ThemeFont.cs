/*
 * Data holder for one theme font entry: its name, font type, script and typeface. ThemeResolver
 * reads Typeface and TypefaceLength from these entries when it resolves font references.
 */
using System;

/// <summary>
/// Represent the Theme Font Name.
/// </summary>
internal partial class ThemeFont
{
    private string name;

    /// <summary>
    /// Gets or sets the font name.
    /// </summary>
    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    private WelriTec.ThemeFontTypes fontType;

    public WelriTec.ThemeFontTypes FontType
    {
        get { return fontType; }
        set { fontType = value; }
    }

    private string script;

    public string Script
    {
        get { return script; }
        set { script = value; }
    }

    private string typeface;

    public string Typeface
    {
        get { return typeface; }
        set { typeface = value; }
    }

    public int TypefaceLength
    {
        // Trimming makes whitespace-only typefaces count as zero length; this throws if Typeface
        // is null.
        get { return typeface.Trim().Length; }
    }
}
