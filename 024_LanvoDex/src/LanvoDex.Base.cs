/*
 * Reads the property entries of a Word binary section and keeps the results for later listing, and
 * also holds glyph outline and layout region helpers used in drawing text.
 * SectionPropertyLoader.ApplySectionProperties sends each entry first to a chain of sub-readers,
 * then handles a few section codes itself. Sub-readers that end up with no nodes are set to null.
 * GetAllChildren then wraps every field, null or not, as a labelled NamedActionItem.
 * GlyphFontMetrics.BuildGlyphPath keeps glyph paths in a static cache keyed by character.
 * LayoutRegion reports positions along X or Y depending on its IsAbsolute flag.
 */
#pragma warning disable
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

/// <summary>
/// Fields stay null until a setter or ApplySectionProperties assigns them. Apply never assigns
/// margins, firstFlag, secondFlag, textDirection or secondNoteNumbering, and it assigns header and
/// footer only through their setters.
/// </summary>
internal class SectionPropertyLoader : PropertyBase {
    private HeaderPart header;
    private HeaderPart footer;
    private NoteNumberingProperties noteNumbering;
    private NoteNumberingProperties secondNoteNumbering;
    /// <summary>
    /// Starts as NullValue and changes only when an sprmSBkc entry carries a known break byte.
    /// Apply does not reset it, so a value from an earlier call stays in place.
    /// </summary>
    private WsectionMarkValue sectionMark = WsectionMarkValue.NullValue;
    private TabStopList tabs;
    private SectionLayout2 numbering;
    private FrameInfo frameInfo;
    private PageBorders pageBorders;
    private MarginSet margins;
    private BorderList borders;
    private LineSet lines;
    private ToggleProperty firstFlag;
    private VerticalJustificationAttribute verticalAlignment;
    private ToggleProperty secondFlag;
    private ToggleProperty titlePage;
    private TextDirectionProperty textDirection;
    private ToggleProperty bidi;
    private ToggleProperty rtlGutter;
    private GridSprmReader gridReader;

    [System.Runtime.CompilerServices.SpecialName]
    public HeaderPart GetHeader() {
        return header;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetHeader(HeaderPart value) {
        header = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public HeaderPart GetFooter() {
        return footer;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFooter(HeaderPart value) {
        footer = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TabStopList GetTabs() {
        return tabs;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetTabs(TabStopList value) {
        tabs = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public SectionLayout2 GetNumbering() {
        return numbering;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetNumbering(SectionLayout2 value) {
        numbering = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PageBorders GetColumns() {
        return pageBorders;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetColumns(PageBorders value) {
        pageBorders = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LineSet GetLines() {
        return lines;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLines(LineSet value) {
        lines = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public VerticalJustificationAttribute GetVerticalAlignment() {
        return verticalAlignment;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetVerticalAlignment(VerticalJustificationAttribute value) {
        verticalAlignment = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ToggleProperty GetTitlePage() {
        return titlePage;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetTitlePage(ToggleProperty value) {
        titlePage = value;
    }

    /// <summary>
    /// Each call replaces the eight sub-readers with new instances, so only the entries in this
    /// call decide their contents. The toggles, verticalAlignment and sectionMark are not reset and
    /// keep any earlier values unless a matching entry arrives. The context argument is not read.
    /// </summary>
    internal void ApplySectionProperties(DocumentContext2 context, ItemList2 properties) {
        pageBorders = new PageBorders();
        lines = new LineSet();
        numbering = new SectionLayout2();
        tabs = new TabStopList();
        gridReader = new GridSprmReader();
        noteNumbering = new NoteNumberingProperties();
        frameInfo = new FrameInfo();
        borders = new BorderList();
        // The enumerator is used by hand with a try/finally, so it is disposed even if a reader or
        // a cast throws. The same cleanup is done by a foreach loop.
        System.Collections.IEnumerator enumerator = properties.GetItems().GetEnumerator();
        try {
            while (enumerator.MoveNext()) {
                PrlEntry entry = (PrlEntry)enumerator.Current;
                // The first reader that returns true claims the entry and the rest are skipped. If
                // two readers accept the same sprm, moving one ahead of the other changes which
                // one records it.
                if (numbering.ApplySprm(entry)) {
                    continue;
                }
                if (lines.ApplySprm(entry)) {
                    continue;
                }
                if (pageBorders.ReadPageBorderSprm(entry)) {
                    continue;
                }
                if (gridReader.ApplySprm(entry)) {
                    continue;
                }
                if (borders.ApplySprm(entry)) {
                    continue;
                }
                if (noteNumbering.ApplySprm(entry)) {
                    continue;
                }
                if (tabs.ApplySprm(entry)) {
                    continue;
                }
                if (frameInfo.ReadPaperBin(entry)) {
                    continue;
                }
                // Only entries that no sub-reader claimed reach this switch. Codes not listed
                // below are dropped without an error. Each case reads data[0], so an entry whose
                // RawData is empty would throw here.
                SprmEnum sprm = (SprmEnum)entry.Sprm.GetCode();
                byte[] data = entry.RawData;
                switch (sprm) {
                    case SprmEnum.sprmSBkc: {
                        // The break byte does not match the enum's numbers. For example, byte 0
                        // sets Continuous (enum value 2) and byte 1 sets Next_column (enum value
                        // 1). Bytes above 4 leave sectionMark as it was.
                        byte breakKind = data[0];
                        switch (breakKind) {
                            case 0: {
                                sectionMark = WsectionMarkValue.Continuous;
                                break;
                            }
                            case 2: {
                                sectionMark = WsectionMarkValue.Next_page;
                                break;
                            }
                            case 3: {
                                sectionMark = WsectionMarkValue.Even_page;
                                break;
                            }
                            case 4: {
                                sectionMark = WsectionMarkValue.Odd_page;
                                break;
                            }
                            case 1: {
                                sectionMark = WsectionMarkValue.Next_column;
                                break;
                            }
                        }

                        break;
                    }
                    case SprmEnum.sprmSFTitlePage: {
                        titlePage = new ToggleProperty(data[0]);
                        break;
                    }
                    case SprmEnum.sprmSVjc: {
                        // The raw byte is cast straight to the OMML justification enum, so a byte
                        // outside its defined members still becomes a value of that type.
                        verticalAlignment = new VerticalJustificationAttribute((VerticalJustificationAttribute.OmlverticalJustificationType)data[0]);
                        break;
                    }
                    case SprmEnum.sprmSFBiDi: {
                        bidi = new ToggleProperty(data[0]);
                        break;
                    }
                    case SprmEnum.sprmSFRTLGutter: {
                        rtlGutter = new ToggleProperty(data[0]);
                        break;
                    }
                }
            }
        } finally {
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null) {
                disposable.Dispose();
            }
        }

        // Sub-readers with no content are set to null, so a getter such as GetColumns or GetLines
        // returns null when the section carried no entries for it. A caller must check for null
        // before using the result.
        if (NamedActionItem.CountNodes(pageBorders) == 0) {
            pageBorders = null;
        }
        if (NamedActionItem.CountNodes(lines) == 0) {
            lines = null;
        }
        if (NamedActionItem.CountNodes(numbering) == 0) {
            numbering = null;
        }
        if (NamedActionItem.CountNodes(tabs) == 0) {
            tabs = null;
        }
        if (NamedActionItem.CountNodes(gridReader) == 0) {
            gridReader = null;
        }
        if (NamedActionItem.CountNodes(noteNumbering) == 0) {
            noteNumbering = null;
        }
        if (NamedActionItem.CountNodes(frameInfo) == 0) {
            frameInfo = null;
        }
        if (NamedActionItem.CountNodes(borders) == 0) {
            borders = null;
        }
    }

    /// <summary>
    /// Always returns an empty array. Nested content is exposed through GetAllChildren instead.
    /// </summary>
    public ChildNode[] GetChildNodes() {
        return new ChildNode[0];
    }

    /// <summary>
    /// Returns 20 entries in fixed field order, one per field. Null fields are still included, so
    /// the count and positions never depend on what was parsed.
    /// </summary>
    public NamedActionItem[] GetAllChildren() {
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        int key = 18;
        arrayList.Add(new NamedActionItem(PdfNamedAction.GetText("", key), header));
        arrayList.Add(new NamedActionItem(PdfNamedAction.GetText("", key), footer));
        arrayList.Add(new NamedActionItem(PdfNamedAction.GetText("", key), noteNumbering));
        arrayList.Add(new NamedActionItem(PdfNamedAction.GetText("", key), secondNoteNumbering));
        // sectionMark is boxed as System.Enum, so the item receives the enum value itself rather
        // than its Description text.
        arrayList.Add(new NamedActionItem(PdfNamedAction.GetText("", key), (System.Enum)sectionMark));
        arrayList.Add(new NamedActionItem(PdfNamedAction.GetText("", key), tabs));
        arrayList.Add(new NamedActionItem(PdfNamedAction.GetText("", key), numbering));
        arrayList.Add(new NamedActionItem(PdfNamedAction.GetText("", key), frameInfo));
        arrayList.Add(new NamedActionItem(PdfNamedAction.GetText("", key), pageBorders));
        arrayList.Add(new NamedActionItem(PdfNamedAction.GetText("", key), margins));
        arrayList.Add(new NamedActionItem(PdfNamedAction.GetText("", key), borders));
        arrayList.Add(new NamedActionItem(PdfNamedAction.GetText("", key), lines));
        arrayList.Add(new NamedActionItem(PdfNamedAction.GetText("", key), firstFlag));
        arrayList.Add(new NamedActionItem(PdfNamedAction.GetText("", key), verticalAlignment));
        arrayList.Add(new NamedActionItem(PdfNamedAction.GetText("", key), secondFlag));
        arrayList.Add(new NamedActionItem(PdfNamedAction.GetText("", key), titlePage));
        arrayList.Add(new NamedActionItem(PdfNamedAction.GetText("", key), textDirection));
        arrayList.Add(new NamedActionItem(PdfNamedAction.GetText("", key), bidi));
        arrayList.Add(new NamedActionItem(PdfNamedAction.GetText("", key), rtlGutter));
        arrayList.Add(new NamedActionItem(PdfNamedAction.GetText("", key), gridReader));
        return (NamedActionItem[])arrayList.ToArray(typeof(NamedActionItem));
    }

    /// <summary>
    /// The Description attributes give the text form of each break type. NullValue marks a section
    /// where no known break byte was read.
    /// </summary>
    internal enum WsectionMarkValue {
        [System.ComponentModel.Description("next-page")] Next_page = 0,
        [System.ComponentModel.Description("next-column")] Next_column = 1,
        [System.ComponentModel.Description("continuous")] Continuous = 2,
        [System.ComponentModel.Description("even-page")] Even_page = 3,
        [System.ComponentModel.Description("odd-page")] Odd_page = 4,
        [System.ComponentModel.Description("null value")] NullValue = 5,
    }
}

/// <summary>
/// Glyphs, Outlines, Kernings and Widths start empty, and no method shown here fills or reads them.
/// Ascent and Descent start at -1 until a caller assigns them.
/// </summary>
internal class GlyphFontMetrics : IScalableLabel {
    public const float DefaultSize = 8f;
    internal static readonly System.Collections.IDictionary CachedGlyphs;
    public System.Collections.Hashtable Glyphs = new System.Collections.Hashtable();
    public System.Collections.Hashtable Outlines = new System.Collections.Hashtable();
    internal System.Collections.Hashtable Kernings = new System.Collections.Hashtable();
    internal System.Collections.Hashtable Widths = new System.Collections.Hashtable();
    internal float Ascent = -1f;
    internal float Descent = -1f;
    public string FontName = "";
    public string FamilyName = "";

    public GlyphFontMetrics() {
    }

    /// <summary>
    /// The scale argument is not used. The result is a new, empty metrics object with default
    /// fields.
    /// </summary>
    public virtual IScalableLabel Scaled(float scale) {
        return new GlyphFontMetrics();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual string Label() {
        return "";
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual float GetAscent() {
        return Ascent;
    }

    /// <summary>
    /// Always returns 0 for any pair of characters. Kernings is not consulted.
    /// </summary>
    public virtual float GetKerning(int first, int second) {
        return 0.0f;
    }

    public virtual float Sample(int first, int second) {
        return 0.0f;
    }

    /// <summary>
    /// Looks for the character in the GlyphEntry stored under key 0 of CachedGlyphs. On a miss, it
    /// builds the glyph from segment index of the layout and stores it. The metrics argument is not
    /// read.
    /// </summary>
    public static GlyphEntry.GlyphData BuildGlyphPath(GlyphFontMetrics metrics, char character,
        OutlineLayout layout, int index, System.Drawing.PointF origin) {
        GlyphEntry glyphCache = (GlyphEntry)GlyphFontMetrics.CachedGlyphs[0];
        GlyphEntry.GlyphData glyphData = null;
        if (glyphCache != null) {
            glyphData = glyphCache.GetGlyph(character);
        }

        // The cache is keyed by character alone. A later call for the same character returns the
        // first stored path, whatever its layout, index or origin.
        if (glyphData == null) {
            System.Drawing.Drawing2D.GraphicsPath graphicsPath = layout.GetSegmentPath(index);
            GlyphMetrics3 segmentMetrics = layout.GetSegmentLayout(index);
            // With no segment layout, nothing is built or cached and the method returns null.
            if (segmentMetrics != null) {
                System.Drawing.RectangleF bounds = segmentMetrics.GetBounds();
                // When the flag is on, the path is shifted so that origin becomes (0,0). For
                // example, an origin of (10,20) moves every point by (-10,-20). The bounds were
                // read before this shift and are not moved with it.
                if (FeatureFlags.IsEnabled()) {
                    System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
                    matrix.Translate(-origin.X, -origin.Y);
                    graphicsPath.Transform(matrix);
                }

                glyphData = new GlyphEntry.GlyphData(graphicsPath, bounds);
                glyphCache.SetGlyph(character, glyphData);
            }
        }

        return glyphData;
    }

    /// <summary>
    /// Creates the shared cache once per process. It starts empty, so the lookup under key 0 finds
    /// nothing until a caller stores a GlyphEntry there.
    /// </summary>
    static GlyphFontMetrics() {
        GlyphFontMetrics.CachedGlyphs = new System.Collections.Hashtable();
    }
}

/// <summary>
/// IsAbsolute selects the axis. When true, the methods use FirstValue together with Bounds.X and
/// Width. When false, they use SecondValue together with Bounds.Y and Height.
/// </summary>
internal class LayoutRegion {
    internal bool IsAbsolute;
    internal float FirstValue;
    internal float SecondValue;
    internal System.Drawing.RectangleF Bounds;
    /// <summary>
    /// The low two bits hold the kind (0 to 3), and bit 4 is a separate flag.
    /// </summary>
    internal byte Flags;
    public static byte KindDefault;
    public static byte KindFirst;
    public static byte KindSecond;
    public static byte KindThird;
    public static byte KindFlag;

    /// <summary>
    /// This overload always uses the X axis. It sets IsAbsolute to true and SecondValue to 0.
    /// </summary>
    public LayoutRegion(float value, System.Drawing.RectangleF bounds, byte flags) {
        Bounds = new System.Drawing.RectangleF();
        Bounds = bounds;
        SecondValue = 0.0f;
        IsAbsolute = true;
        FirstValue = value;
        Flags = flags;
    }

    public LayoutRegion(
        bool isAbsolute,
        float firstValue,
        float secondValue,
        System.Drawing.RectangleF bounds,
        byte flags) {
        Bounds = new System.Drawing.RectangleF();
        Bounds = bounds;
        FirstValue = firstValue;
        SecondValue = secondValue;
        Flags = flags;
        IsAbsolute = isAbsolute;
    }

    /// <summary>
    /// Gives the space from the far edge of the bounds to the limit value. For example, with
    /// IsAbsolute true, FirstValue 100, X 10 and Width 30, the result is 60. The result is negative
    /// when the bounds run past the limit.
    /// </summary>
    public float GetTrailingSpace() {
        if (!IsAbsolute) return SecondValue - Bounds.Y - Bounds.Height;
        return FirstValue - Bounds.X - Bounds.Width;
    }

    public int GetFlags() {
        return Flags;
    }

    /// <summary>
    /// Masks the kind bits before comparing. For example, Flags 6 gives 6 &amp; 3 = 2, so
    /// IsKindSecond is true, and 6 &amp; 4 = 4, so HasKindFlag is true.
    /// </summary>
    public bool IsKindDefault() {
        return (Flags & 3) == KindDefault;
    }

    public bool IsKindFirst() {
        return (Flags & 3) == KindFirst;
    }

    public bool IsKindSecond() {
        return (Flags & 3) == KindSecond;
    }

    public bool IsKindThird() {
        return (Flags & 3) == KindThird;
    }

    public bool HasKindFlag() {
        return (Flags & 4) == KindFlag;
    }

    public float GetSize() {
        if (!IsAbsolute) return SecondValue;
        return FirstValue;
    }

    public float GetFirstValue() {
        return FirstValue;
    }

    public float GetSecondValue() {
        return SecondValue;
    }

    /// <summary>
    /// Returns a separate rectangle, so changing the result leaves Bounds as it was.
    /// </summary>
    public System.Drawing.RectangleF GetBounds() {
        return new System.Drawing.RectangleF(Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height);
    }

    public float GetOrigin() {
        if (!IsAbsolute) {
            return Bounds.Y;
        }

        return Bounds.X;
    }

    /// <summary>
    /// Sets the kind constants that the Is... methods compare against. They are public and not
    /// read-only, so assigning a new value to one changes what every region reports.
    /// </summary>
    static LayoutRegion() {
        KindDefault = 0;
        KindFirst = 1;
        KindSecond = 2;
        KindThird = 3;
        KindFlag = 4;
    }
}
#pragma warning restore
