/*
 * Holds the state for laying a document out into pages: the current section and column, running
 * heights, per-column lists and the list of page items that makes up the result. Both layout entry
 * points bind the document, start at its first section, load private fonts, set the thread-static
 * IsInitialized flag and then run the parameterless layout. When that layout returns false, each
 * page is stamped with the total page count. ReleaseResources tears all of this state down and is
 * reached from both Dispose and the finalizer, and several index collections are created only on
 * first access.
 */
using System;
using System.Collections.Generic;
using WelriTec.Documents;
using WelriTec.Interface;
using System.Drawing;
using WelriTec;
using WelriTec.Documents.Rendering;

internal partial class DocumentLayouter : IHasSource, IDisposable
{
    internal const int MaxIterations = 300;
    internal const long MaxCacheBytes = 10485760;
    ElementItem currentItem;
    DocumentContext2 document;
    ISection currentSection;
    TextMeasurer2 engine;
    BoundaryLayouter normalBoundary;
    BoundaryLayouter secondaryBlock;
    /// <summary>
    /// Index into CurrentSection.Columns, read and written through LayoutCol and used by
    /// CurrentColumn.
    /// </summary>
    int columnIndex;
    float accumulatedHeight;
    int pageBaseNumber;
    bool isFirstPage;
    float baseHeight;
    ImageStore imageStore;
    internal bool IsCancelled;
    float bottomOffset;
    float availableHeight;
    float childHeightTotal;
    float lastOffset;
    float bottomMargin;
    bool isFirstPass;
    bool balanceColumns;
    bool forceBreak;
    List<RectangleF> columnRects;
    List<TextWrappingStyle> wrappingStyles;
    List<float> columnWidths;
    Dictionary<Paragraph, int> paragraphIndices;
    List<int> pendingIndices;
    List<int> breakIndices;
    bool layoutDirty;
    Paragraph lastParagraph;
    internal bool IsFullLayout;
    internal bool IsPartialLayout;
    /// <summary>
    /// Being thread-static, each thread has its own copy, so a layout run on one thread does not
    /// change the value seen on another.
    /// </summary>
    [ThreadStatic]
    internal static bool IsInitialized;
    int nestingLevel;
    BookmarkLevel bookmarkLevel;

    /// <summary>
    /// Null means no explicit choice, so UseSpecialDecoder falls back to the parameter list.
    /// </summary>
    protected bool? psConversionOverride;

    protected bool keepFirstLine;

    protected bool isCompact;

    protected bool wrapAround;

    protected bool isLastPage;

    bool isBalanced;

    /// <summary>
    /// Created with the instance and set to null by ReleaseResources, after which GetLayoutInfo
    /// returns null and Count can no longer be read.
    /// </summary>
    ElementList pages = new ElementList();
    bool firstPass = true;
    int dpi = 96;
    PointF lastLocation = default(PointF);
    int lastIndex = -1;
    bool isEnabled = true;
    List<float> leftGaps = new List<float>();
    List<float> columnHeights = new List<float>();
    List<bool> flags = new List<bool>();
    List<float> breakOffsets = new List<float>();
    List<Dictionary<string, PageHotspot>> sectionStyleMaps = new List<Dictionary<string, PageHotspot>>();
    List<BookmarkLevel> bookmarkLevels = new List<BookmarkLevel>();
    ToPdfParameterList psParameters = new ToPdfParameterList();
    ImageType imageKind = ImageType.Metafile;

    /// <summary>
    /// Both boundary layouters get a back-reference to this instance; the second is built with its
    /// flag set to true and the first with false.
    /// </summary>
    public DocumentLayouter()
    {
        imageStore = new ImageStore();
        normalBoundary = new BoundaryLayouter(this, false);
        secondaryBlock = new BoundaryLayouter(this, true);
    }

    public ElementList GetLayoutInfo
    {
        get
        {
            return pages;
        }
    }

    /// <summary>
    /// Precedence is the explicit override first, then the parameter list, then false. For example,
    /// with the override set to false and UsePSCoversion true, the result is false; with no
    /// override and psParameters null (after assigning null or after ReleaseResources), the result
    /// is false.
    /// </summary>
    internal bool UseSpecialDecoder
    {
        get
        {
            if (this.psConversionOverride.HasValue)
                return this.psConversionOverride.Value;

            if (this.psParameters == null)
                return false;

            return this.psParameters.UsePSCoversion;
        }

        set
        {
            this.psConversionOverride = value;
        }
    }

    internal bool KeepFirstLine
    {
        get
        {
            return this.keepFirstLine;
        }
        set
        {
            this.keepFirstLine = value;
        }
    }

    internal bool IsCompact
    {
        get
        {
            return this.isCompact;
        }
        set
        {
            this.isCompact = value;
        }
    }

    internal bool WrapAround
    {
        get
        {
            return this.wrapAround;
        }
        set
        {
            this.wrapAround = value;
        }
    }

    internal List<Dictionary<string, PageHotspot>> BookMarkDic
    {
        get
        {
            return this.sectionStyleMaps;
        }
        set
        {
            this.sectionStyleMaps = value;
        }
    }

    internal List<BookmarkLevel> BookMarkLevelList
    {
        get
        {
            return this.bookmarkLevels;
        }
        set
        {
            this.bookmarkLevels = value;
        }
    }

    internal BookmarkLevel CurrentBookMarkLevel
    {
        get
        {
            return this.bookmarkLevel;
        }
        set
        {
            this.bookmarkLevel = value;
        }
    }

    internal int LevelIndex
    {
        get
        {
            return nestingLevel;
        }
        set
        {
            this.nestingLevel = value;
        }
    }

    /// <summary>
    /// Reads through GetLayoutInfo, so it fails once ReleaseResources has set pages to null.
    /// </summary>
    internal int Count
    {
        get
        {
            return GetLayoutInfo.Count;
        }
    }

    /// <summary>
    /// Unlike UseSpecialDecoder, this getter recreates the parameter list when it is null, so it
    /// never returns null; assigning null here only lasts until the next read.
    /// </summary>
    internal ToPdfParameterList ToPDFParameter
    {
        get
        {
            if (this.psParameters == null)
                this.psParameters = new ToPdfParameterList();

            return this.psParameters;


        }

        set
        {
            this.psParameters = value;
        }
    }

    public int LayoutCol
    {
        get
        {
            return columnIndex;
        }
        set
        {
            columnIndex = value;
        }
    }

    public DocumentLayouter Source
    {
        get
        {
            return this;
        }
    }

    internal PointF MidLaoutPosition
    {
        get { return lastLocation; }
        set { lastLocation = value; }
    }

    internal float AvailableHeight
    {
        get
        {
            return availableHeight;
        }
    }

    internal float AccumulatedHeight
    {
        get { return accumulatedHeight; }
        set { accumulatedHeight = value; }
    }

    internal ElementItem CurrentItem
    {
        get
        {
            return currentItem;
        }
    }

    internal ImageType GetImageType
    {
        get { return this.imageKind; }
        set { this.imageKind = value; }
    }

    internal ISection CurrentSection
    {
        get
        {
            return currentSection;
        }
    }

    /// <summary>
    /// Needs a current section, which only the layout entry points set; with zero columns it
    /// returns null instead of indexing, otherwise columnIndex must lie within the column list.
    /// </summary>
    internal Column CurrentColumn
    {
        get
        {
            if (CurrentSection.Columns.Count == 0)
                return null;
            return CurrentSection.Columns[columnIndex];
        }
    }

    /// <summary>
    /// True for even pageBaseNumber values: 0 and 2 give true, 1 and 3 give false.
    /// </summary>
    protected bool IsLTR
    {
        get
        {
            return pageBaseNumber % 2 == 0;
        }
    }

    public ImageStore ImageStore
    {
        get
        {
            return imageStore;
        }
    }

    internal Document Document
    {
        get
        {
            return document as Document;
        }
    }

    /// <summary>
    /// Write-only; the stored value is read elsewhere in the class.
    /// </summary>
    internal bool BalanceColumns
    {
        set { balanceColumns = value; }
    }

    /// <summary>
    /// Created on first read, so callers never see null; assigning null just makes the next read
    /// create a fresh empty list.
    /// </summary>
    internal List<int> PendingIndices
    {
        get
        {
            if (pendingIndices == null)
                pendingIndices = new List<int>();
            return pendingIndices;
        }
        set
        {
            pendingIndices = value;
        }
    }

    internal List<int> BreakIndices
    {
        get
        {
            if (breakIndices == null)
                breakIndices = new List<int>();
            return breakIndices;
        }
    }

    internal Dictionary<Paragraph, int> ParagraphIndices
    {
        get
        {
            if (paragraphIndices == null)
                paragraphIndices = new Dictionary<Paragraph, int>();
            return paragraphIndices;
        }
    }

    internal bool LayoutDirty
    {
        get { return layoutDirty; }
        set { layoutDirty = value; }
    }

    #region IDisposable Members

    /// <summary>
    /// Runs only when Dispose was not called, because Dispose suppresses finalization after it has
    /// already released everything.
    /// </summary>
    ~DocumentLayouter()
    {
        ReleaseResources();
    }

    /// <summary>
    /// Every step checks for null before acting and then nulls the field, so a second call, such as
    /// from the finalizer after a missed Dispose, finds nothing left to do. Page items, the image
    /// store and the measurer are disposed; the lists are cleared and dropped.
    /// </summary>
    public virtual void ReleaseResources()
    {
        if (currentItem != null)
            currentItem = null;
        if (currentSection != null)
            currentSection = null;
        if (pages != null)
        {
            foreach (ElementItem item in pages)
            {
                if (item != null)
                    item.Dispose();
            }
            pages.Clear();
            pages = null;
        }
        if (normalBoundary != null)
            normalBoundary = null;
        if (secondaryBlock != null)
            secondaryBlock = null;
        // Clears the document's back-reference to this layouter before dropping the document, so
        // the document is not left pointing at a torn-down instance.
        if (document != null)
        {
            (document as DocumentBase).DocLayoter = null;
            document = null;
        }
        if (imageStore != null)
        {
            imageStore.Dispose();
            imageStore = null;
        }
        if (leftGaps != null)
        {
            leftGaps.Clear();
            leftGaps = null;
        }
        if (columnHeights != null)
        {
            columnHeights.Clear();
            columnHeights = null;
        }
        if (flags != null)
        {
            flags.Clear();
            flags = null;
        }
        if (breakOffsets != null)
        {
            breakOffsets.Clear();
            breakOffsets = null;
        }
        if (columnRects != null)
        {
            columnRects.Clear();
            columnRects = null;
        }
        if (wrappingStyles != null)
        {
            wrappingStyles.Clear();
            wrappingStyles = null;
        }
        if (columnWidths != null)
        {
            columnWidths.Clear();
            columnWidths = null;
        }
        if (pendingIndices != null)
        {
            pendingIndices.Clear();
            pendingIndices = null;
        }
        if (breakIndices != null)
        {
            breakIndices.Clear();
            breakIndices = null;
        }
        if (paragraphIndices != null)
        {
            paragraphIndices.Clear();
            paragraphIndices = null;
        }
        if (psParameters != null)
            psParameters = null;
        if (sectionStyleMaps != null)
        {
            sectionStyleMaps.Clear();
            sectionStyleMaps = null;
        }
        if (bookmarkLevels != null)
        {
            bookmarkLevels.Clear();
            bookmarkLevels = null;
        }
        if (engine != null)
        {
            engine.Dispose();
            engine = null;
        }
    }

    /// <summary>
    /// Releases the state, forces a full garbage collection and then suppresses the finalizer so
    /// ReleaseResources does not run again.
    /// </summary>
    public virtual void Dispose()
    {
        ReleaseResources();
        System.GC.Collect();
        System.GC.SuppressFinalize(this);
    }

    #endregion

    /// <summary>
    /// Throws DLSException when the document is not a DocumentContext2, and returns null without
    /// any layout when it has no sections. Otherwise the document is pointed at this layouter, and
    /// its text conversion flag is copied from ToPDFParameter, which creates the parameter list if
    /// it is missing.
    /// </summary>
    public ElementList LayoutDocumentPages(IDocument doc)
    {
        document = doc as DocumentContext2;
        if (document == null)
        {
            throw new DLSException(SR.GetString(SR.DocMustContainAtLeastOneSection));
        }
        if (doc.Sections.Count < 1)
        {
            return null;
        }

        ((doc) as Document).DocLayoter = this;
        ((doc) as Document).UsePSCoversionForText = this.ToPDFParameter.UsePSCoversion;
        // Layout always starts at the first section, and that section's page counter is reset to
        // zero so a repeated run does not add to an earlier count.
        currentSection = doc.Sections[0];
        (currentSection as Section).SectionCountPages = 0;
        // Private fonts are loaded before the initialized flag is set and before any measuring
        // starts.
        LoadPrivateFonts();
        IsInitialized = true;

        // Only when the layout returns false are firstPass and IsInitialized reset and each page
        // told the final total. For example, 5 pages means SetPageCount(5) on each. When it
        // returns true, this method leaves those flags and the page counts as they are.
        if (!LayoutDocument())
        {
            firstPass = true;
            IsInitialized = false;
            int pageCount = pages.Count;
            for (int i = 0; i < pageCount; i++)
            {
                ElementItem item = pages[i];
                item.SetPageCount(pageCount);
            }
        }
        ((doc) as Document).DocLayoter = null;
        // The document's back-reference is cleared before returning, so the link exists only
        // during the call. The returned list is the layouter's own pages instance, whose items
        // ReleaseResources later disposes.
        return pages;
    }

    /// <summary>
    /// Follows the same steps as LayoutDocumentPages and returns the same result; only its
    /// visibility differs.
    /// </summary>
    internal ElementList LayoutDocument(IDocument doc)
    {
        document = doc as DocumentContext2;
        if (document == null)
        {
            throw new DLSException(SR.GetString(SR.DocMustContainAtLeastOneSection));
        }
        if (doc.Sections.Count < 1)
        {
            return null;
        }

        ((doc) as Document).DocLayoter = this;
        ((doc) as Document).UsePSCoversionForText = this.ToPDFParameter.UsePSCoversion;
        currentSection = doc.Sections[0];
        (currentSection as Section).SectionCountPages = 0;
        LoadPrivateFonts();
        IsInitialized = true;

        // Same completion rule as the public entry point: page totals are written only when the
        // layout returns false.
        if (!LayoutDocument())
        {
            firstPass = true;
            IsInitialized = false;
            int pageCount = pages.Count;
            for (int i = 0; i < pageCount; i++)
            {
                ElementItem item = pages[i];
                item.SetPageCount(pageCount);
            }
        }
        ((doc) as Document).DocLayoter = null;
        return pages;
    }
}
