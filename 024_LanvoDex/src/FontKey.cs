/*
 * Holds a font's lookup data: its source, family name, alias, two name maps, a FontStyle and
 * separate bold and italic flags. Every value is set once in the constructor and exposed
 * read-only.
 */
using System.Drawing;

internal class FontKey
{
    /// <summary>
    /// Nothing is checked. In particular, style is stored apart from isBold and isItalic, so the
    /// two can disagree and callers decide which to trust.
    /// </summary>
    public FontKey(StreamSource source, System.String familyName, System.String alias, SortedNameList primaryMap, SortedNameList secondaryMap, FontStyle style, bool isBold, bool isItalic)
    {
        this.source = source;
        this.familyName = familyName;
        this.alias = alias;
        this.primaryMap = primaryMap;
        this.secondaryMap = secondaryMap;
        this.style = style;
        this.isBold = isBold;
        this.isItalic = isItalic;
    }

    private readonly StreamSource source;
    private readonly System.String alias;
    private readonly SortedNameList secondaryMap;
    private readonly SortedNameList primaryMap;
    private readonly System.String familyName;
    private readonly bool isItalic;
    private readonly bool isBold;
    private readonly FontStyle style;

    public StreamSource Source
    {
        get { return source; }
    }

    public SortedNameList PrimaryMap
    {
        get { return primaryMap; }
    }

    public SortedNameList SecondaryMap
    {
        get { return secondaryMap; }
    }

    public bool IsBold
    {
        get { return isBold; }
    }

    public bool IsItalic
    {
        get { return isItalic; }
    }

    public FontStyle Style
    {
        get { return style; }
    }

    public System.String FamilyName
    {
        get { return familyName; }
    }

    public System.String Alias
    {
        get { return alias; }
    }
}
