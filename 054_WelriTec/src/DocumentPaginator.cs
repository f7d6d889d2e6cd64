/*
 * Tracks the layout state used to split a document into pages: the page list, the current section,
 * column index, vertical offset, bookmark scopes and PDF export settings, mostly exposed through
 * paired Get/Set methods. Initialize and InitializeLight both go through PrepareInitialization,
 * which links the document to this paginator through DocLayoter, selects the first section, embeds
 * fonts and sets the per-thread IsInitialized flag, and then call TryRender. When TryRender
 * returns false, ResetPageCounters clears that flag and each page refreshes its fields with the
 * final page count. DocLayoter is set back to null before the page list is returned. ReleaseFields
 * empties and detaches this state, and it is called from both Dispose and the finalizer.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Rendering;
using WelriTec.Interface;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// Class that contains all necessary information for document layouting.
/// </summary>
internal partial class DocumentPaginator : System.IDisposable
{
    internal const int MaxLayoutPasses = 300;
    /// <summary>
    /// 10485760 is 10 × 1024 × 1024 bytes, which is 10 MiB.
    /// </summary>
    internal const long MaxCacheBytes = 10485760L;

    /// <summary>
    /// Returns the live Pages list rather than a copy, so changes made by the caller show up in the
    /// paginator. After ReleaseFields the list is null.
    /// </summary>
    public List<PageLayoutCalculator> GetLayoutItems()
    {
        return this.Pages;
    }

    /// <summary>
    /// Gets or sets is support psoc or not.
    /// </summary>
    internal bool GetUsePsConversion()
    {
        // A forced value takes priority over the PDF parameters. For example, after
        // SetForcePsConversion(false), this returns false even when pdfParameters.UsePSCoversion
        // is true. Without a forced value and without parameters, the result is false, and unlike
        // GetPdfParameters this path creates no parameter object.
        if (this.forcePsConversion.HasValue)
        {
            return this.forcePsConversion.Value;
        }
        if (this.pdfParameters == null)
        {
            return false;
        }
        return this.pdfParameters.UsePSCoversion;
    }

    /// <summary>
    /// Once a forced value is set, nothing shown here puts forcePsConversion back to null, so it
    /// keeps overriding the parameters for the life of the instance.
    /// </summary>
    internal void SetForcePsConversion(bool value)
    {
        System.Nullable<bool> conversion = new System.Nullable<bool>(value);
        this.forcePsConversion = conversion;
    }

    internal bool GetKeepLines()
    {
        return this.keepLines;
    }

    internal void SetKeepLines(bool value)
    {
        this.keepLines = value;
    }

    internal bool GetHasHeader()
    {
        return this.hasHeader;
    }

    internal void SetHasHeader(bool value)
    {
        this.hasHeader = value;
    }

    internal bool GetIsFirstLine()
    {
        return this.isFirstLine;
    }

    internal void SetIsFirstLine(bool value)
    {
        this.isFirstLine = value;
    }

    internal bool GetIsLastLine()
    {
        return this.isLastLine;
    }

    internal void SetIsLastLine(bool value)
    {
        this.isLastLine = value;
    }

    internal List<Dictionary<string, BookmarkEntry2>> GetBookmarkScopes()
    {
        return this.bookmarkScopes;
    }

    internal void SetBookmarkScopes(List<Dictionary<string, BookmarkEntry2>> value)
    {
        this.bookmarkScopes = value;
    }

    /// <summary>
    /// List of a <see cref="T:WelriTec.Documents.Rendering.BookmarkLevel" /> object.
    /// </summary>
    internal List<BookmarkLevel> GetBookmarkLevels()
    {
        return this.bookmarkLevels;
    }

    internal void SetBookmarkLevels(List<BookmarkLevel> value)
    {
        this.bookmarkLevels = value;
    }

    /// <summary>
    /// A current <see cref="T:WelriTec.Documents.Rendering.BookmarkLevel" /> instance.
    /// </summary>
    internal BookmarkLevel GetCurrentBookmarkLevel()
    {
        return this.currentBookmarkLevel;
    }

    internal void SetCurrentBookmarkLevel(BookmarkLevel value)
    {
        this.currentBookmarkLevel = value;
    }

    private EmbeddingState CreateLayoutDefaults()
    {
        return EmbeddingState.GetDefault();
    }

    internal int GetDepth()
    {
        return this.depth;
    }

    internal void SetDepth(int value)
    {
        this.depth = value;
    }

    /// <summary>Gets the number of pages displayed from rendering result.</summary>
    internal int GetLayoutItemCount()
    {
        // Counts the same list that GetLayoutItems returns, so it relies on Pages being non-null,
        // which holds until ReleaseFields runs.
        return this.GetLayoutItems().Count;
    }

    /// <summary>
    /// Object used to set some addon params when exporting document to Pdf.
    /// </summary>
    internal ToPdfParameterList GetPdfParameters()
    {
        // The field is already filled in at construction, so this lazy creation only happens after
        // SetPdfParameters(null) or ReleaseFields has cleared it.
        if (this.pdfParameters == null)
        {
            this.pdfParameters = new ToPdfParameterList();
        }
        return this.pdfParameters;
    }

    internal void SetPdfParameters(ToPdfParameterList value)
    {
        this.pdfParameters = value;
    }

    /// <summary>Gets or sets current column index.</summary>
    public int GetColumnIndex()
    {
        return this.columnIndex;
    }

    public void SetColumnIndex(int value)
    {
        this.columnIndex = value;
    }

    /// <summary>Returns this instance.</summary>
    public DocumentPaginator GetInstance()
    {
        return this;
    }

    internal PointF GetOrigin()
    {
        return this.lastLocation;
    }

    internal void SetOrigin(PointF value)
    {
        this.lastLocation = value;
    }

    internal float GetColumnWidth()
    {
        return this.columnWidth;
    }

    /// <summary>Gets current vertical offset on Cell|BodyText.</summary>
    internal float GetCurrentY()
    {
        return this.ColumnOffset;
    }

    internal void SetCurrentY(float value)
    {
        this.ColumnOffset = value;
    }

    internal PageLayoutCalculator GetActiveItem()
    {
        return this.CurrentPage;
    }

    /// <summary>Format of image generation while rendering.</summary>
    internal ImageType GetImageType()
    {
        return this.imageType;
    }

    internal void SetImageType(ImageType value)
    {
        this.imageType = value;
    }

    /// <summary>Gets current document section.</summary>
    internal ISection GetSection()
    {
        return this.currentSection;
    }

    /// <summary>
    /// Gets the current <see cref="T:WelriTec.Column" /> instance.
    /// </summary>
    /// <returns>
    /// The current <see cref="T:WelriTec.Column" /> instance, {null} if there are no
    /// columns on current <see cref="T:WelriTec.Section" />.
    /// </returns>
    internal Column GetCurrentColumn()
    {
        // Returns null only when the section has no columns. columnIndex is not range-checked
        // here, so callers must keep it below Columns.Count. For example, with two columns, index
        // 1 gives the second column.
        return this.GetSection().Columns.Count > 0 ? this.GetSection().Columns[this.columnIndex] : (null);
    }

    /// <summary>Verifies if the page index is even.</summary>
    protected bool IsEvenPage()
    {
        // Zero counts as even, so PageIndex values 0, 2 and 4 return true and 1 and 3 return
        // false.
        return this.PageIndex % 2 == 0;
    }

    public PageCollection GetRenderCache()
    {
        return this.Context;
    }

    internal Document GetDocument()
    {
        // Returns null when the stored document is an IIndexedCollection that is not a Document.
        return this.document as Document;
    }

    internal void SetIsDirty(bool value)
    {
        // Despite its name, this method writes the ContinuesFromPrevious field.
        this.ContinuesFromPrevious = value;
    }

    internal List<int> GetPageIndices()
    {
        // The lazy creation lets callers add to the list without a null check, including after
        // ReleaseFields has set it to null.
        if (this.pageIndices == null)
        {
            this.pageIndices = new List<int>();
        }
        return this.pageIndices;
    }

    internal void SetPageIndices(List<int> value)
    {
        this.pageIndices = value;
    }

    internal List<int> GetLineIndices()
    {
        if (this.lineIndices == null)
        {
            this.lineIndices = new List<int>();
        }
        return this.lineIndices;
    }

    internal Dictionary<Paragraph, int> GetParagraphIndices()
    {
        if (this.paragraphIndices == null)
        {
            this.paragraphIndices = new Dictionary<Paragraph, int>();
        }
        return this.paragraphIndices;
    }

    internal bool GetIsKeepTogether()
    {
        return this.isKeepTogether;
    }

    internal void SetIsKeepTogether(bool value)
    {
        this.isKeepTogether = value;
    }

    /// <summary>List of pages rendered.</summary>
    private List<PageLayoutCalculator> Pages = new List<PageLayoutCalculator>();
    /// <summary>
    /// Current layouted page.
    /// </summary>
    private PageLayoutCalculator CurrentPage;
    /// <summary>
    /// Document reference.
    /// </summary>
    private IIndexedCollection document;
    /// <summary>Is psoc conversion.</summary>
    protected System.Nullable<bool> forcePsConversion;
    protected bool keepLines;
    protected bool hasHeader;
    protected bool isFirstLine;
    protected bool isLastLine;
    private bool isDisposed;
    /// <summary>Current section being layouted.</summary>
    private ISection currentSection;
    private FontResolver PendingPage;
    private DualPassVisitor firstPass;
    private DualPassVisitor footerSource;
    /// <summary>
    /// Current column being layouted.
    /// </summary>
    private int columnIndex;
    /// <summary>
    /// The current vertical offset.
    /// </summary>
    private float ColumnOffset;
    /// <summary>
    /// The current page number within the document.
    /// </summary>
    private int PageIndex;
    /// <summary>
    /// Starts as true and is set back to true by ResetPageCounters whenever fields are refreshed
    /// after rendering.
    /// </summary>
    private bool PageNumberRestarted = true;
    private bool fieldUpdatePending;
    private int ImageDpi = 96;
    private float lastColumnWidth;
    private PageCollection Context;
    private PointF lastLocation = default(PointF);
    private System.Collections.Generic.List<HeaderFooter> headerFooters = new System.Collections.Generic.List<HeaderFooter>();
    internal bool IsPaused;
    private float contentWidth;
    private float columnWidth;
    private float accumulatedHeight;
    private float PendingSpacing;
    private float BottomMargin;
    private int lastSectionIndex = -1;
    private bool isAutoFit = true;
    private bool isFirstSectionPage;
    private bool ContinuesFromPrevious;
    private bool isCompleted;
    private System.Collections.Generic.List<float> elementHeights = new System.Collections.Generic.List<float>();
    private System.Collections.Generic.List<float> FloatPositions = new System.Collections.Generic.List<float>();
    private System.Collections.Generic.List<bool> FloatFlags = new System.Collections.Generic.List<bool>();
    private System.Collections.Generic.List<float> FloatSpacings = new System.Collections.Generic.List<float>();
    private System.Collections.Generic.List<RectangleF> pageBounds;
    private System.Collections.Generic.List<TextWrappingStyle> wrappingStyles;
    private System.Collections.Generic.List<float> floatOffsets;
    private List<int> pageIndices;
    private List<int> lineIndices;
    private Dictionary<Paragraph, int> paragraphIndices;
    private bool isKeepTogether;
    private Paragraph currentParagraph;
    internal bool collectingPageNumbers;
    internal bool isNewPage;
    /// <summary>
    /// Because the field is thread-static, each thread has its own copy, shared by every paginator
    /// on that thread. It starts as false on each thread, becomes true in PrepareInitialization and
    /// returns to false in ResetPageCounters.
    /// </summary>
    [global::System.ThreadStatic]
    internal static bool IsInitialized;
    private List<Dictionary<string, BookmarkEntry2>> bookmarkScopes = new List<Dictionary<string, BookmarkEntry2>>();
    /// <summary>List of bookmarks.</summary>
    private List<BookmarkLevel> bookmarkLevels = new List<BookmarkLevel>();
    /// <summary>A current bookmark level instance.</summary>
    private BookmarkLevel currentBookmarkLevel;
    private int depth;
    /// <summary>
    /// Addon parameters to PDF
    /// </summary>
    private ToPdfParameterList pdfParameters = new ToPdfParameterList();
    /// <summary>
    /// Format of image generation while rendering.
    /// </summary>
    private ImageType imageType = ImageType.Metafile;
    /// <summary>
    /// Keyed by string and holding an integer per key, filled by code outside this class.
    /// ReleaseFields does not clear it.
    /// </summary>
    internal System.Collections.Generic.Dictionary<System.String, System.Int32> bookmarkIndices = new System.Collections.Generic.Dictionary<System.String, System.Int32>();
    private System.Collections.Generic.Dictionary<System.String, FontResource> styleTable;

    internal System.Collections.Generic.Dictionary<System.String, FontResource> GetStyleTable()
    {
        // Created on first use, and created again after SetStyleTable(null).
        if (this.styleTable == null)
        {
            this.styleTable = new System.Collections.Generic.Dictionary<System.String, FontResource>();
        }
        return this.styleTable;
    }

    internal void SetStyleTable(System.Collections.Generic.Dictionary<System.String, FontResource> value)
    {
        this.styleTable = value;
    }

    /// <summary>
    /// Context and both DualPassVisitor objects are created up front and hold a reference back to
    /// this paginator. The two visitors differ only in their boolean argument.
    /// </summary>
    public DocumentPaginator()
    {
        this.Context = new PageCollection();
        this.firstPass = new DualPassVisitor(this, false);
        this.footerSource = new DualPassVisitor(this, true);
    }

    /// <summary>
    /// Runs the same release steps as Dispose when the object is collected without being disposed.
    /// Dispose suppresses this finalizer so the steps do not run twice.
    /// </summary>
    ~DocumentPaginator()
    {
        this.ReleaseFields();
    }

    /// <summary>
    /// Only the pages, PendingPage and Context are disposed. The other collections are emptied and
    /// set to null, and firstPass and footerSource are only dropped. Each block checks for null
    /// first, so a second call does nothing. Afterwards Pages and Context stay null, while the
    /// lazily created getters build new empty objects if they are called.
    /// </summary>
    public virtual void ReleaseFields()
    {
        if (this.Pages != null)
        {
            foreach (PageLayoutCalculator page in this.Pages)
            {
                if (page != null)
                {
                    page.Dispose();
                }
            }
            this.Pages.Clear();
            this.Pages = null;
        }
        if (this.CurrentPage != null)
        {
            this.CurrentPage = null;
        }
        if (this.document != null)
        {
            (this.document as WelriTec.Document).DocLayoter = null;
            this.document = null;
        }
        if (this.currentSection != null)
        {
            this.currentSection = null;
        }
        if (this.PendingPage != null)
        {
            this.PendingPage.Dispose();
            this.PendingPage = null;
        }
        if (this.firstPass != null)
        {
            this.firstPass = null;
        }
        if (this.footerSource != null)
        {
            this.footerSource = null;
        }
        if (this.Context != null)
        {
            this.Context.Dispose();
            this.Context = null;
        }
        if (this.elementHeights != null)
        {
            this.elementHeights.Clear();
            this.elementHeights = null;
        }
        if (this.pageIndices != null)
        {
            this.pageIndices.Clear();
            this.pageIndices = null;
        }
        if (this.lineIndices != null)
        {
            this.lineIndices.Clear();
            this.lineIndices = null;
        }
        if (this.bookmarkScopes != null)
        {
            this.bookmarkScopes.Clear();
            this.bookmarkScopes = null;
        }
        if (this.paragraphIndices != null)
        {
            this.paragraphIndices.Clear();
            this.paragraphIndices = null;
        }
        if (this.bookmarkLevels != null)
        {
            this.bookmarkLevels.Clear();
            this.bookmarkLevels = null;
        }
        if (this.pdfParameters != null)
        {
            this.pdfParameters = null;
        }
        if (this.headerFooters != null)
        {
            this.headerFooters.Clear();
            this.headerFooters = null;
        }
        if (this.wrappingStyles != null)
        {
            this.wrappingStyles.Clear();
            this.wrappingStyles = null;
        }
        if (this.pageBounds != null)
        {
            this.pageBounds.Clear();
            this.pageBounds = null;
        }
        if (this.floatOffsets != null)
        {
            this.floatOffsets.Clear();
            this.floatOffsets = null;
        }
        if (this.FloatSpacings != null)
        {
            this.FloatSpacings.Clear();
            this.FloatSpacings = null;
        }
        if (this.FloatFlags != null)
        {
            this.FloatFlags.Clear();
            this.FloatFlags = null;
        }
        if (this.FloatPositions != null)
        {
            this.FloatPositions.Clear();
            this.FloatPositions = null;
        }
    }

    /// <summary>
    /// Forces a full garbage collection after releasing state, then suppresses finalization so
    /// ReleaseFields is not run again from the finalizer.
    /// </summary>
    public virtual void Dispose()
    {
        this.ReleaseFields();
        System.GC.Collect();
        System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Throws DLSException when the source is not an IIndexedCollection, and returns null when it
    /// has no sections. When TryRender returns false, each page first refreshes its fields with the
    /// total page count. It then updates field results through doc.DocLayoter, which still refers
    /// to this paginator because it is cleared only afterwards. For example, with 5 pages, each
    /// page gets RefreshFields(5).
    /// </summary>
    public List<PageLayoutCalculator> Initialize(IDocument source)
    {
        Document doc = this.PrepareInitialization(source);
        if (doc == null)
        {
            return null;
        }
        if (!this.TryRender())
        {
            int count = this.ResetPageCounters();
            for (int i = 0; i < count; i++)
            {
                PageLayoutCalculator page = this.Pages[i];
                page.RefreshFields(count);
                page.UpdateFieldResults(doc.DocLayoter);
            }
        }
        // The document is linked to the paginator only during layout and is unlinked before the
        // pages are handed back.
        doc.DocLayoter = null;
        return this.Pages;
    }

    /// <summary>
    /// Follows the same path as Initialize but skips UpdateFieldResults, so page fields get the
    /// page count without their results being recomputed.
    /// </summary>
    internal List<PageLayoutCalculator> InitializeLight(IDocument source)
    {
        Document doc = this.PrepareInitialization(source);
        if (doc == null)
        {
            return null;
        }
        if (!this.TryRender())
        {
            int count = this.ResetPageCounters();
            for (int i = 0; i < count; i++)
            {
                this.Pages[i].RefreshFields(count);
            }
        }
        doc.DocLayoter = null;
        return this.Pages;
    }

    private Document PrepareInitialization(IDocument source)
    {
        // The document is stored before any check, so ReleaseFields can detach it later even if
        // initialization stops early.
        this.document = source as IIndexedCollection;
        if (this.document == null)
        {
            throw new WelriTec.Documents.DLSException("");
        }
        // An empty document returns before DocLayoter or IsInitialized is touched, but
        // this.document stays assigned.
        if (source.Sections.Count < 1)
        {
            return null;
        }
        Document doc = source as Document;
        doc.DocLayoter = this;
        // Copies the UsePSCoversion setting from the PDF parameters, creating them if needed. A
        // value forced through SetForcePsConversion does not affect what is copied here.
        doc.UsePsConversion = this.GetPdfParameters().UsePSCoversion;
        this.currentSection = source.Sections[0];
        (this.currentSection as IHasIdentity).Identity().SetValue(0);
        this.EmbedFonts();
        DocumentPaginator.IsInitialized = true;
        return doc;
    }

    /// <summary>
    /// Returns the page count so callers can loop over the pages that were already built while the
    /// thread's IsInitialized flag is clear.
    /// </summary>
    private int ResetPageCounters()
    {
        this.PageNumberRestarted = true;
        DocumentPaginator.IsInitialized = false;
        return this.Pages.Count;
    }
}
