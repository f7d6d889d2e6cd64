/*
 * Lays out a document into a list of section pagers and keeps the per-layout state that the other
 * partial files use: column and page position, column height lists, line breaks, page records,
 * style maps and PDF export parameters. Layout binds the document to this layouter and starts at
 * its first section. It then rebuilds the private font list and raises the thread-static IsReady
 * flag before calling RenderToImage, and stamps each pager with the pager count when that call
 * returns false. ReleaseManaged drops or disposes all of this state and is reached from both
 * Dispose and the finalizer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;

internal partial class DocumentLayouter : LayoutBase2, IDisposable
{
    internal const int MaxRetries = 300;
    /// <summary>
    /// 10485760 equals 10 × 1024 × 1024.
    /// </summary>
    internal const int MaxFileSize = 10485760;

    /// <summary>
    /// Holds the SectionPager objects produced by layout; Layout returns this same list, and
    /// ReleaseManaged disposes each pager before clearing it.
    /// </summary>
    private BlockList blocks = new BlockList();
    private SectionPager layoutContext;
    private DocumentSource document;
    private ISection currentSection;
    private DocumentPainter renderer;
    private ExportJob headerSlot;
    private ExportJob footerSlot;
    private int columnIndex;
    private float columnOffset;
    private int pageIndex;
    /// <summary>
    /// Set back to true after a layout in which RenderToImage returns false.
    /// </summary>
    private bool isFirstPass = true;
    private bool aborted;
    private int dpi = 96;
    private float contentWidth;
    private DisposableItemList pageLayouts;
    private PointF lastLocation = default(PointF);
    private float accumulatedHeight;
    private float availableHeight;
    private float accumulatedHeight2;
    private float lastColumnHeight;
    private float baseY;
    private int lastIndex = -1;
    private bool columnBreakPending = true;
    private bool hasPendingBreak;
    private bool hasPendingColumns;
    private bool balanceColumns;
    private List<float> balancedHeights = new List<float>();
    private List<float> columnHeights = new List<float>();
    private List<bool> columnFlags = new List<bool>();
    private List<float> columnHeights2 = new List<float>();
    private List<RectangleF> columnRects;
    private List<TextWrappingStyle> wrappingStyles;
    private List<float> floatingHeights;
    private List<int> lineBreaks;
    private List<int> columnCounts;
    private bool autoFit;
    private Paragraph currentParagraph;
    internal bool IsRelayoutPending;
    internal bool IsFieldUpdatePending;
    /// <summary>
    /// Each thread has its own copy. Layout sets it to true before rendering and resets it to false
    /// only when RenderToImage returns false, so after a true result it stays true on that thread.
    /// </summary>
    [ThreadStatic]
    internal static bool IsReady;
    /// <summary>
    /// Backs GetPageIndex and SetPageIndex; IsEvenPage reads the separate pageIndex field instead.
    /// </summary>
    private int pageIndex2;
    private List<Dictionary<string, LayoutFragment>> paragraphStyles = new List<Dictionary<string, LayoutFragment>>();
    private List<LineInfo> pages = new List<LineInfo>();
    private LineInfo currentPage;
    private ToPdfParameterList pdfParameters = new ToPdfParameterList();
    /// <summary>
    /// Defaults to Metafile until SetImageType changes it.
    /// </summary>
    private ImageType imageType = ImageType.Metafile;

    /// <summary>
    /// The GDI enhanced-metafile imports take the metafile handle as an int.
    /// </summary>
    [DllImport("gdi32", EntryPoint = "GetEnhMetaFileBits")]
    private static extern int GetEnhMetaFileBits(int hemf, int bufferSize, byte[] buffer);

    [DllImport("gdi32", EntryPoint = "DeleteEnhMetaFile")]
    private static extern bool DeleteEnhMetaFile(int hemf);

    /// <summary>
    /// The header slot is built with false and the footer slot with true; both refer back to this
    /// layouter.
    /// </summary>
    public DocumentLayouter()
    {
        pageLayouts = new DisposableItemList();
        headerSlot = new ExportJob(this, false);
        footerSlot = new ExportJob(this, true);
    }

    /// <summary>
    /// Runs only if Dispose was not called, because Dispose suppresses finalization after releasing
    /// the same state.
    /// </summary>
    ~DocumentLayouter()
    {
        ReleaseManaged();
    }

    public BlockList GetBlocks()
    {
        return blocks;
    }

    internal List<Dictionary<string, LayoutFragment>> GetStyleMaps()
    {
        return paragraphStyles;
    }

    internal void SetStyleMaps(List<Dictionary<string, LayoutFragment>> value)
    {
        paragraphStyles = value;
    }

    internal List<LineInfo> GetPages()
    {
        return pages;
    }

    internal void SetPages(List<LineInfo> value)
    {
        pages = value;
    }

    internal LineInfo GetCurrentPage()
    {
        return currentPage;
    }

    internal void SetCurrentPage(LineInfo value)
    {
        currentPage = value;
    }

    internal int GetPageIndex()
    {
        return pageIndex2;
    }

    internal void SetPageIndex(int value)
    {
        pageIndex2 = value;
    }

    internal int GetBlockCount()
    {
        return GetBlocks().Count;
    }

    /// <summary>
    /// Recreated on demand because both ReleaseManaged and SetPdfParameters can leave the field
    /// null.
    /// </summary>
    internal ToPdfParameterList GetPdfParameters()
    {
        if (pdfParameters == null)
        {
            pdfParameters = new ToPdfParameterList();
        }
        return pdfParameters;
    }

    internal void SetPdfParameters(ToPdfParameterList value)
    {
        pdfParameters = value;
    }

    public int GetColumnIndex()
    {
        return columnIndex;
    }

    public void SetColumnIndex(int value)
    {
        columnIndex = value;
    }

    public DocumentLayouter GetLayouter()
    {
        return this;
    }

    internal PointF GetOrigin()
    {
        return lastLocation;
    }

    internal void SetOrigin(PointF value)
    {
        lastLocation = value;
    }

    internal float GetContentHeight()
    {
        return availableHeight;
    }

    internal float GetColumnWidth()
    {
        return columnOffset;
    }

    internal void SetColumnWidth(float value)
    {
        columnOffset = value;
    }

    internal SectionPager GetLayoutContext()
    {
        return layoutContext;
    }

    internal ImageType GetImageType()
    {
        return imageType;
    }

    internal void SetImageType(ImageType value)
    {
        imageType = value;
    }

    internal ISection GetSection()
    {
        return currentSection;
    }

    /// <summary>
    /// Returns null when the section has no columns; otherwise columnIndex must lie inside the
    /// Columns range or the indexer throws.
    /// </summary>
    internal Column GetCurrentColumn()
    {
        if (GetSection().Columns.Count != 0)
        {
            return GetSection().Columns[columnIndex];
        }
        return null;
    }

    /// <summary>
    /// Reads pageIndex, not the field behind GetPageIndex; index 0 counts as even, and for example
    /// 3 % 2 = 1 gives false.
    /// </summary>
    protected bool IsEvenPage()
    {
        return pageIndex % 2 == 0;
    }

    public DisposableItemList GetTextLayout()
    {
        return pageLayouts;
    }

    internal Document GetDocument()
    {
        return document as Document;
    }

    /// <summary>
    /// Writes hasPendingColumns; no getter for it is present in this part of the class.
    /// </summary>
    internal void SetDirty(bool value)
    {
        hasPendingColumns = value;
    }

    /// <summary>
    /// Created on first request, so callers get a list even after ReleaseManaged or
    /// SetLineBreaks(null).
    /// </summary>
    internal List<int> GetLineBreaks()
    {
        if (lineBreaks == null)
        {
            lineBreaks = new List<int>();
        }
        return lineBreaks;
    }

    internal void SetLineBreaks(List<int> value)
    {
        lineBreaks = value;
    }

    internal List<int> GetColumnCounts()
    {
        if (columnCounts == null)
        {
            columnCounts = new List<int>();
        }
        return columnCounts;
    }

    internal bool GetAutoFit()
    {
        return autoFit;
    }

    internal void SetAutoFit(bool value)
    {
        autoFit = value;
    }

    /// <summary>
    /// Each field is checked before it is released and then set to null, so a second call does
    /// nothing. Afterwards GetBlocks returns null and GetBlockCount would throw.
    /// </summary>
    public virtual void ReleaseManaged()
    {
        if (layoutContext != null)
        {
            layoutContext = null;
        }
        if (currentSection != null)
        {
            currentSection = null;
        }
        if (blocks != null)
        {
            // Each element is cast to SectionPager, and null entries are skipped rather than
            // disposed.
            foreach (SectionPager pager in blocks)
            {
                if (pager != null)
                {
                    pager.Dispose();
                }
            }
            blocks.Clear();
            blocks = null;
        }
        if (headerSlot != null)
        {
            headerSlot = null;
        }
        if (footerSlot != null)
        {
            footerSlot = null;
        }
        // Clears the document's back-reference to this layouter before the layouter drops its own
        // reference to the document.
        if (document != null)
        {
            (document as DocumentBase).Layouter = null;
            document = null;
        }
        if (pageLayouts != null)
        {
            pageLayouts.Dispose();
            pageLayouts = null;
        }
        if (balancedHeights != null)
        {
            balancedHeights.Clear();
            balancedHeights = null;
        }
        if (columnHeights != null)
        {
            columnHeights.Clear();
            columnHeights = null;
        }
        if (columnFlags != null)
        {
            columnFlags.Clear();
            columnFlags = null;
        }
        if (columnHeights2 != null)
        {
            columnHeights2.Clear();
            columnHeights2 = null;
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
        if (floatingHeights != null)
        {
            floatingHeights.Clear();
            floatingHeights = null;
        }
        if (lineBreaks != null)
        {
            lineBreaks.Clear();
            lineBreaks = null;
        }
        if (columnCounts != null)
        {
            columnCounts.Clear();
            columnCounts = null;
        }
        if (pdfParameters != null)
        {
            pdfParameters = null;
        }
        if (paragraphStyles != null)
        {
            paragraphStyles.Clear();
            paragraphStyles = null;
        }
        if (pages != null)
        {
            pages.Clear();
            pages = null;
        }
        if (renderer != null)
        {
            renderer.Dispose();
            renderer = null;
        }
    }

    /// <summary>
    /// Releases state eagerly and stops the finalizer from repeating the work.
    /// </summary>
    public virtual void Dispose()
    {
        ReleaseManaged();
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Returns null for a document with no sections. Otherwise the document must be a
    /// DocumentSource, and the casts below also assume a Document whose first section is a Section.
    /// The document's DocLayoter points here only while this call runs.
    /// </summary>
    public BlockList Layout(IDocument doc)
    {
        if (doc.Sections.Count < 1)
        {
            return null;
        }
        document = doc as DocumentSource;
        if (document == null)
        {
            throw new DLSException(Spire.CompoundFile.Doc.ClipboardData.b("", 0));
        }
        (doc as Document).DocLayoter = this;
        currentSection = doc.Sections[0];
        (currentSection as Section).SectionCountPages = 0;
        // Fonts are loaded before IsReady is raised and before rendering, so the PDF parameters
        // hold the current font list when rendering starts.
        LoadPrivateFonts();
        IsReady = true;
        // When rendering returns false, every pager receives the total pager count; with three
        // pagers, each one gets 3.
        if (!RenderToImage())
        {
            isFirstPass = true;
            IsReady = false;
            int count = blocks.Count;
            for (int i = 0; i < count; i++)
            {
                SectionPager pager = blocks[i];
                pager.SetPageCount(count);
            }
        }
        (doc as Document).DocLayoter = null;
        return blocks;
    }

    /// <summary>
    /// Performs the same steps as Layout; the only difference is the argument used to build the
    /// exception message.
    /// </summary>
    internal BlockList LayoutInternal(IDocument doc)
    {
        if (doc.Sections.Count < 1)
        {
            return null;
        }
        document = doc as DocumentSource;
        if (document == null)
        {
            throw new DLSException(Spire.CompoundFile.Doc.ClipboardData.b("", 11));
        }
        (doc as Document).DocLayoter = this;
        currentSection = doc.Sections[0];
        (currentSection as Section).SectionCountPages = 0;
        LoadPrivateFonts();
        IsReady = true;
        if (!RenderToImage())
        {
            isFirstPass = true;
            IsReady = false;
            int count = blocks.Count;
            for (int i = 0; i < count; i++)
            {
                SectionPager pager = blocks[i];
                pager.SetPageCount(count);
            }
        }
        (doc as Document).DocLayoter = null;
        return blocks;
    }

    /// <summary>
    /// The list is cleared first, so each layout rebuilds it from the configured paths and the
    /// document's embedded fonts. A path is skipped when the file is missing, when it yields no
    /// font families, or when its FontName is empty. Keys are lowercased.
    /// </summary>
    internal void LoadPrivateFonts()
    {
        GetPdfParameters().PrivateFontList.Clear();
        foreach (PrivateFontPath fontPath in GetPdfParameters().PrivateFontPaths)
        {
            if (!File.Exists(fontPath.FontPath))
            {
                continue;
            }
            PrivateFontCollection collection = new PrivateFontCollection();
            // The file is loaded before the name check, so a path with an empty FontName is still
            // read and then discarded.
            collection.AddFontFile(fontPath.FontPath);
            if (collection.Families.Length <= 0)
            {
                continue;
            }
            if (string.IsNullOrEmpty(fontPath.FontName))
            {
                continue;
            }
            EmbeddedFontSource source = default(EmbeddedFontSource);
            source.SetFontPath(fontPath.FontPath);
            source.SetFontCollection(collection);
            GetPdfParameters().PrivateFontList.Add(fontPath.FontName.ToLowerInvariant(), source);
        }

        // Embedded fonts are read only when the source is a Document, because FontInfoList is
        // taken from that type.
        if (!(document is Document))
        {
            return;
        }

        FontInfoCollection fontInfos = (document as Document).FontInfoList;
        foreach (FontInfo fontInfo in fontInfos)
        {
            EmbeddedFont[] embeddedFonts = fontInfo.GetAllEmbeddedFonts();
            if (embeddedFonts == null)
            {
                continue;
            }
            foreach (EmbeddedFont embeddedFont in embeddedFonts)
            {
                if (embeddedFont == null)
                {
                    continue;
                }
                PrivateFontCollection collection = new PrivateFontCollection();
                embeddedFont.LoadInto(collection);
                if (collection.Families.Length <= 0)
                {
                    continue;
                }
                // The key is the lowercased font name. For a style other than 0 it also gets a
                // separator string and the style's lowercased ToString text, while style 0 keeps
                // the bare name.
                string name = fontInfo.FontName().ToLowerInvariant();
                string suffix;
                if (embeddedFont.GetStyle() == 0)
                {
                    suffix = string.Empty;
                }
                else
                {
                    suffix = string.Concat(Spire.CompoundFile.Doc.ClipboardData.b("", 9), embeddedFont.GetStyle().ToString().ToLowerInvariant());
                }
                string key = string.Concat(name, suffix);
                EmbeddedFontSource source = default(EmbeddedFontSource);
                source.SetFontCollection(collection);
                // The font bytes are kept in a MemoryStream alongside the collection they were
                // loaded into.
                source.SetFontStream(new MemoryStream(embeddedFont.GetData()));
                GetPdfParameters().PrivateFontList.Add(key, source);
            }
        }
    }

    /// <summary>
    /// Forwards to RenderPageRange with fixed trailing arguments true and false.
    /// </summary>
    public Image[] RenderImages(int startPageIndex, int pageCount, ImageType type, MemoryStream stream, bool option)
    {
        return RenderPageRange(startPageIndex, pageCount, type, stream, option, true, false);
    }
}
