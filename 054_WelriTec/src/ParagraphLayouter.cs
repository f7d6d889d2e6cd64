/*
 * Keeps the layout state for placing paragraphs on a Graphics surface: the canvas, page size,
 * section, active renderer, footnotes, bookmark data and a style stack. Font metric and font
 * caches are thread-static, so each thread builds its own on first use through the lazy getters,
 * and most other collections are also created on first request. Close releases the scratch bitmap,
 * the canvas, the font loader and the cached named fonts, then drops the remaining state. Dispose
 * and the finalizer both route through Close, and RenderPendingBlocks drains the bookmark table in
 * key order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using WelriTec.Documents;
using FontFamily = System.Drawing.FontFamily;
using WelriTec.Fields;
using WelriTec.Documents.Rendering;

internal partial class ParagraphLayouter : RendererBase, IDisposable {
    private const float LineSpacingFactor = 1.5f;
    private const float BaselineOffsetRatio = 0.2f;
    private const char RecordSeparator = '\u001E';
    private const char SoftHyphen = '\u00AD';
    internal const char Space = ' ';
    private const char NoBreakSpace = '\u00A0';
    private const char SynchronousIdleChar = '\u0016';
    private const string WidthProbeText = "W";
    private const string HeightProbeText = "i";
    private const float SubscriptScale = 0.6f;
    private const float LineHeightScale = 1.4f;
    /// <summary>
    /// ThreadStatic fields start as null on every thread, so these caches are never read directly
    /// but only through the lazy getters below.
    /// </summary>
    [ThreadStatic]
    private static Dictionary<FontFamily, FamilyMetrics> FamilyCache;
    [ThreadStatic]
    private static Dictionary<Font, FontMetrics> FontCache;
    [ThreadStatic]
    private static Dictionary<string, Font> NamedFontCache;
    /// <summary>
    /// Measurement and drawing surface; Close disposes whatever Graphics is held here, including
    /// one handed in through a constructor.
    /// </summary>
    private Graphics Canvas;
    private ElementRenderer ActiveRenderer;
    private ClipController CurrentSection;
    /// <summary>
    /// Created only by the parameterless constructor, where it backs Canvas.
    /// </summary>
    private Bitmap ScratchBitmap;
    private bool Dirty;
    private bool Suspended;
    private bool KeepTogether;
    internal TextRange CurrentRange;
    private bool PendingFlush;
    internal Field CurrentField;
    internal RectangleF CurrentBounds = RectangleF.Empty;
    /// <summary>
    /// Starts at 1, and RenderPendingBlocks sets it back to 1 after each drain.
    /// </summary>
    internal int ColumnIndex = 1;
    private bool BreakPending;
    private List<Footnote> Footnotes;
    /// <summary>
    /// Created eagerly and returned as is by GetBookmarkRectangles, which has no null check of its
    /// own.
    /// </summary>
    private List<Dictionary<string, RectangleF>> BookmarkRectangles = new List<Dictionary<string, RectangleF>>();
    private string FontName = "";
    private List<BookmarkLevel> BookmarkLevels = new List<BookmarkLevel>();
    private BookmarkLevel CurrentBookmarkLevel;
    private List<Dictionary<string, LayoutEntry>> StyleStack = new List<Dictionary<string, LayoutEntry>>();
    private Dictionary<int, LayoutBlock> BookmarkTable;
    private DocumentCursor Formatter;
    private string LeadingText = ' '.ToString();
    private string NoBreakSpaceText = '\u00A0'.ToString();
    private BackgroundPainter Measurer = new BackgroundPainter();
    private SizeF PageSize;
    private ChildItemList layoutContext;
    private FontLoader Resources = new FontLoader();
    private float LeftBound = float.MinValue;
    private float TopBound = float.MinValue;
    /// <summary>
    /// Creates the calling thread's family cache on first call and returns that same instance on
    /// every later call from that thread.
    /// </summary>
    private Dictionary<FontFamily, FamilyMetrics> GetFamilyCache() {
        if (FamilyCache == null) {
            FamilyCache = new Dictionary<FontFamily, FamilyMetrics>();
        }

        return FamilyCache;
    }

    private Dictionary<Font, FontMetrics> GetFontCache() {
        if (FontCache == null) {
            FontCache = new Dictionary<Font, FontMetrics>();
        }

        return FontCache;
    }

    private Dictionary<string, Font> FormatedFontCollection() {
        if (NamedFontCache == null) {
            NamedFontCache = new Dictionary<string, Font>();
        }

        return NamedFontCache;
    }

    /// <summary>
    /// Same lazy pattern as the getters above, backed by cak.
    /// </summary>
    private Dictionary<LogFontA, FontMetrics> GetLogFontCache() {
        if (cak == null) {
            cak = new Dictionary<LogFontA, FontMetrics>();
        }

        return cak;
    }

    /// <summary>
    /// Same lazy pattern, backed by cal.
    /// </summary>
    private Dictionary<string, LogFontA> GetNamedLogFontCache() {
        if (cal == null) {
            cal = new Dictionary<string, LogFontA>();
        }

        return cal;
    }

    internal ClipController GetCurrentSection() {
        return CurrentSection;
    }

    internal List<Footnote> GetFootnotes() {
        if (Footnotes == null) {
            Footnotes = new List<Footnote>();
        }

        return Footnotes;
    }

    public DocumentCursor GetFormatter() {
        return Formatter;
    }

    public void SetFormatter(DocumentCursor value) {
        Formatter = value;
    }

    internal ChildItemList GetLayoutContext() {
        if (layoutContext == null) {
            layoutContext = new ChildItemList();
        }

        return layoutContext;
    }

    internal void SetLayoutContext(ChildItemList value) {
        layoutContext = value;
    }

    internal ElementRenderer GetRenderer() {
        return ActiveRenderer;
    }

    internal void SetRenderer(ElementRenderer value) {
        ActiveRenderer = value;
    }

    private SizeF GetPageSize() {
        return PageSize;
    }

    internal bool IsBreakPending() {
        return BreakPending;
    }

    internal void SetBreakPending(bool value) {
        BreakPending = value;
    }

    /// <summary>
    /// True only when a break is pending and the renderer is a DualPassVisitor with UseAlternate
    /// set; a null renderer or any other type gives false.
    /// </summary>
    internal bool HasPendingMarkedRun() {
        return IsBreakPending() && GetRenderer() is RendererBase.DualPassVisitor && (GetRenderer() as RendererBase.DualPassVisitor).UseAlternate;
    }

    /// <summary>
    /// Counterpart of HasPendingMarkedRun: a pending break with a DualPassVisitor whose
    /// UseAlternate is false; both methods return false when no break is pending.
    /// </summary>
    internal bool HasPendingUnmarkedRun() {
        return IsBreakPending() && GetRenderer() is RendererBase.DualPassVisitor && (GetRenderer() as RendererBase.DualPassVisitor).UseAlternate == false;
    }

    internal bool IsKeepTogether() {
        return KeepTogether;
    }

    internal void SetKeepTogether(bool value) {
        KeepTogether = value;
    }

    internal bool IsDirty() {
        return Dirty;
    }

    internal void SetDirty(bool value) {
        Dirty = value;
    }

    internal bool IsSuspended() {
        return Suspended;
    }

    internal void SetSuspended(bool value) {
        Suspended = value;
    }

    internal List<Dictionary<string, LayoutEntry>> GetStyleStack() {
        if (StyleStack == null) {
            StyleStack = new List<Dictionary<string, LayoutEntry>>();
        }

        return StyleStack;
    }

    internal void SetStyleStack(List<Dictionary<string, LayoutEntry>> value) {
        StyleStack = value;
    }

    internal List<BookmarkLevel> GetBookmarkLevels() {
        if (BookmarkLevels == null) {
            BookmarkLevels = new List<BookmarkLevel>();
        }

        return BookmarkLevels;
    }

    internal void SetBookmarkLevels(List<BookmarkLevel> value) {
        BookmarkLevels = value;
    }

    internal BookmarkLevel GetCurrentBookmarkLevel() {
        return CurrentBookmarkLevel;
    }

    internal void SetCurrentBookmarkLevel(BookmarkLevel value) {
        CurrentBookmarkLevel = value;
    }

    internal Graphics GetCanvas() {
        return Canvas;
    }

    /// <summary>
    /// Only swaps the reference; the previous Graphics is left as it was and is not disposed here.
    /// </summary>
    internal void SetCanvas(Graphics value) {
        if (Canvas != value) {
            Canvas = value;
        }
    }

    public List<Dictionary<string, RectangleF>> GetBookmarkRectangles() {
        return BookmarkRectangles;
    }

    internal Dictionary<int, LayoutBlock> GetBookmarkTable() {
        if (BookmarkTable == null) {
            BookmarkTable = new Dictionary<int, LayoutBlock>();
        }

        return BookmarkTable;
    }

    /// <summary>
    /// A 1×1 bitmap gives a Graphics for measuring without a real device, and PageUnit set to Point
    /// makes the measurements come out in points.
    /// </summary>
    internal ParagraphLayouter() {
        ScratchBitmap = new Bitmap(1, 1);
        SetCanvas(Graphics.FromImage(ScratchBitmap));
        ScratchBitmap.SetResolution(96, 96);
        GetCanvas().PageUnit = GraphicsUnit.Point;
    }

    /// <summary>
    /// The caller's Graphics has its PageUnit overwritten, and PageSize keeps its default empty
    /// size.
    /// </summary>
    internal ParagraphLayouter(Graphics graphics, GraphicsUnit unit) {
        if (graphics == null) throw new ArgumentException("graphics");
        Canvas = graphics;
        Canvas.PageUnit = unit;
    }

    internal ParagraphLayouter(Graphics graphics, GraphicsUnit unit, SizeF pageSize) {
        if (graphics == null) throw new ArgumentException("graphics");
        Canvas = graphics;
        Canvas.PageUnit = unit;
        PageSize = pageSize;
    }

    /// <summary>
    /// Only section is required; graphics may be null, which is what the two-argument overload
    /// below passes.
    /// </summary>
    internal ParagraphLayouter(ClipController section, SizeF pageSize, Graphics graphics) {
        if (section == null) throw new ArgumentException("rtfDocument");
        Canvas = graphics;
        CurrentSection = section;
        byo = true;

        PageSize = pageSize;
    }

    internal ParagraphLayouter(ClipController section, SizeF pageSize) : this(section, pageSize, null) {
    }

    /// <summary>
    /// Paths that do not exist on disk are skipped silently; a null list makes the foreach throw a
    /// NullReferenceException.
    /// </summary>
    internal void AddResourceFiles(List<string> paths) {
        foreach (string i in paths) {
            if (!File.Exists(i)) continue;
            Resources.AddFontFile(i);
        }
    }

    /// <summary>
    /// Runs Close on the finalizer thread, so the thread-static caches it clears there are that
    /// thread's own.
    /// </summary>
    ~ParagraphLayouter() {
        Close();
    }

    /// <summary>
    /// Each disposed or cleared field is then set to null, so a second call to Close skips those
    /// branches.
    /// </summary>
    public override void Close() {
        base.Close();
        if (ScratchBitmap != null) {
            ScratchBitmap.Dispose();
            ScratchBitmap = null;
        }

        if (Canvas != null) {
            Canvas.Dispose();
            Canvas = null;
        }

        if (layoutContext != null) {
            layoutContext.Clear();
            layoutContext = null;
        }

        if (Resources != null) {
            Resources.Dispose();
            Resources = null;
        }

        ActiveRenderer = null;
        CurrentParagraph = null;
        CurrentRange = null;
        CurrentBounds = RectangleF.Empty;
        CurrentField = null;
        if (BookmarkTable != null) {
            BookmarkTable.Clear();
            BookmarkTable = null;
        }

        if (Footnotes != null) {
            Footnotes.Clear();
            Footnotes = null;
        }

        if (FamilyCache != null) {
            FamilyCache.Clear();
            FamilyCache = null;
        }

        if (FontCache != null) {
            FontCache.Clear();
            FontCache = null;
        }

        // Only the fonts in NamedFontCache are disposed before the clear; FamilyCache and
        // FontCache above are just emptied.
        if (NamedFontCache != null) {
            foreach (KeyValuePair<string, Font> entry in NamedFontCache) {
                if (entry.Value != null) {
                    entry.Value.Dispose();
                }
            }

            NamedFontCache.Clear();
            NamedFontCache = null;
        }
    }

    /// <summary>
    /// SuppressFinalize comes after Close so that the finalizer does not run Close a second time.
    /// </summary>
    public override void Dispose() {
        Close();
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Measures a single "X" in 11-point Arial inside an unbounded rectangle and discards the
    /// result, which sends the text measurement path through one call up front.
    /// </summary>
    internal void PrimeTextMeasurement() {
        var s = "X";
        var options = new sprᯯ();
        options.ᜀ = WelriTec.Rendering.DrawingTextDirection.Horizontal;
        this.MeasureTextLength(s, options, new Font("Arial", 11.0f), Color.Red, new RectangleF(0, 0, float.MaxValue, float.MaxValue), new StringFormat());
    }

    /// <summary>
    /// Renders every queued block in ascending key order, then empties the table and resets
    /// ColumnIndex to 1.
    /// </summary>
    internal void RenderPendingBlocks() {
        // Keys are copied into a list so they can be sorted; keys 3, 1 and 2 are rendered as 1, 2,
        // 3.
        var keys = new List<int>(GetBookmarkTable().Keys);
        keys.Sort();
        foreach (var i in keys) {
            GetBookmarkTable()[i].Render(this);
        }

        GetBookmarkTable().Clear();
        ColumnIndex = 1;
    }
}
