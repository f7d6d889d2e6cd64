/*
 * Immutable bundle describing a font to load. It holds the program source, the family and
 * PostScript names, two SortedListWithDefaults maps, a FontStyle, and separate bold and italic
 * flags. All of these are set once in the constructor and exposed through read-only properties.
 */
using System.Drawing;


internal class FontRequest
{
    private readonly StreamSource source;
    private readonly string postScriptName;
    private readonly SortedListWithDefaults secondaryEntries;
    private readonly SortedListWithDefaults primaryEntries;
    private readonly string familyName;
    private readonly bool isBold;
    private readonly bool isItalic;
    private readonly FontStyle style;
    /// <summary>
    /// The cmap argument becomes PrimaryEntries and unicodecmap becomes SecondaryEntries. isbold
    /// and isitalic are stored as given and are not derived from fontstyle, so the two may
    /// disagree.
    /// </summary>
    public FontRequest(StreamSource program, string fontfamilyname, string postscriptname, SortedListWithDefaults cmap, SortedListWithDefaults unicodecmap, FontStyle fontstyle,
       bool isbold, bool isitalic)
    {
        this.source = program;
        this.familyName = fontfamilyname;
        this.postScriptName = postscriptname;
        this.primaryEntries = cmap;
        this.secondaryEntries = unicodecmap;
        this.style = fontstyle;
        this.isItalic = isitalic;
        this.isBold = isbold;
    }

    public StreamSource Source { get { return source; } }
    public SortedListWithDefaults PrimaryEntries { get { return primaryEntries; } }
    public SortedListWithDefaults SecondaryEntries { get { return secondaryEntries; } }
    public bool IsBold { get { return isBold; } }
    public bool IsItalic { get { return isItalic; } }
    public FontStyle Style { get { return style; } }

    public string FamilyName { get { return familyName; } }
    public string PostScriptName { get { return postScriptName; } }

}
