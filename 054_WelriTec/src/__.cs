/*
 * Holds the drawing or measuring surface and the per-page layout state for a document renderer.
 * The parameterless constructor builds its own 1×1 bitmap surface in points, while the other
 * constructors take a caller's Graphics, page size or page. Layout code reads and sets flags,
 * bookmark collections, footnotes and regions through lazily created properties, and queues
 * header/footer contexts by integer key so that RenderHeaderFooterContexts can replay them in key
 * order. Font and metric caches are thread-static, so every instance on the same thread shares
 * them. ReleaseFields tears all of this down and runs from both Dispose and the finalizer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using WelriTec.Documents.Rendering;
using WelriTec.Fields;

internal partial class spr᪺ : RendererBase, IDisposable
{
  #region Constant
  private const float cellSpace = 1.5f;
  private const float vertSpace = 0.2f;
  private const char tab = (char)30;
  private const char hyphen = (char)173;
  internal const char space = ' ';
  /// <summary>
  /// This is U+00A0 NO-BREAK SPACE, the same character held in the nonBreakingSpace string field.
  /// </summary>
  private const char bulletList = '\u00A0';
  private const char symbolChar = (char)22;
  private const string wideSampleText = "W";
  private const string narrowSampleText = "i";
  private const float minWidthRatio = 0.6f;
  private const float maxWidthRatio = 1.4f;
  #endregion 

	#region 方法声明行
	/// <summary>
	/// The finalizer runs only if Dispose was never called, because Dispose suppresses
	/// finalization.
	/// </summary>
	~spr᪺()
	{
		ReleaseFields();
	}

    /// <summary>
    /// Disposes or drops every resource this instance refers to. Each field is checked for null
    /// first, so a second call does nothing more.
    /// </summary>
    public override void ReleaseFields()
    {
      base.ReleaseFields();
      // Only the parameterless constructor creates this bitmap, so it is null for the other
      // constructors.
      if (buffer != null)
      {
        buffer.Dispose();
        buffer = null;
      }
      // The Graphics is disposed even when a caller passed it in, so the caller must not use that
      // Graphics after this instance is released.
      if (graphics != null)
      {
        graphics.Dispose();
        graphics = null;
      }
      if (regions != null)
      {
        regions.Clear();
        regions = null;
      }
      if (htmlImageHelper != null)
      {
        htmlImageHelper.Dispose();
        htmlImageHelper = null;
      }
      if (youngestWidget != null)
        youngestWidget = null;
      currentParagraph = null;
      currentTextRange = null;
      headerFooterBookmarkRect = RectangleF.Empty;
      currentField = null;
      if (headerFooterContextsTable != null)
      {
        headerFooterContextsTable.Clear();
        headerFooterContextsTable = null;
      }
      if (footnotes != null)
      {
        footnotes.Clear();
        footnotes = null;
      }
      // These three caches are thread-static, so clearing them also empties them for every other
      // renderer on the same thread. Their lazy getters create new empty dictionaries on the next
      // access.
      if (fontFamilyCache != null)
      {
        fontFamilyCache.Clear();
        fontFamilyCache = null;
      }
      if (fontCacheDictionary != null)
      {
        fontCacheDictionary.Clear();
        fontCacheDictionary = null;
      }
      if (_fontDic != null)
      {
        // The cached Font objects are disposed, not just removed from the dictionary, so a Font
        // handed out from FontDictionary becomes unusable after this call.
        foreach (KeyValuePair<string, Font> pair in _fontDic)
        {
          if (pair.Value != null)
            pair.Value.Dispose();
        }
        _fontDic.Clear();
        _fontDic = null;
      }
    }

    /// <summary>
    /// Suppressing finalization after the release keeps the finalizer from running ReleaseFields a
    /// second time.
    /// </summary>
    public override void Dispose()
    {
        ReleaseFields();
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Builds a measuring-only surface from a 1×1 bitmap at 96 DPI with a page unit of points, so
    /// measurements come back in points. MeasureGraphics writes the same field as graphics, which
    /// ReleaseFields later disposes together with the bitmap.
    /// </summary>
    internal spr᪺()
    {
      buffer = new Bitmap(1, 1);
      MeasureGraphics = Graphics.FromImage(buffer);
      buffer.SetResolution(96f, 96f);
      MeasureGraphics.PageUnit = GraphicsUnit.Point;
    }
    /// <summary>
    /// A null Graphics is rejected with ArgumentException. The caller's chosen page unit is set
    /// directly on the Graphics it passed in.
    /// </summary>
    internal spr᪺(Graphics g, GraphicsUnit unit)
  {
        if (g == null)
            throw new ArgumentException("Graphics can not be null.");
        this.graphics = g;
    graphics.PageUnit = unit;
    }
    /// <summary>
    /// Works like the previous constructor and also records the page size that the PageSize
    /// property returns.
    /// </summary>
    internal spr᪺(Graphics g, GraphicsUnit unit, 
		SizeF pageSize)
  {
      if (g == null)
          throw new ArgumentException("Graphics can not be null.");
      this.graphics = g;
    graphics.PageUnit = unit;
    this.pageSize = pageSize;
  }

	/// <summary>
	/// Only the page is checked for null. Graphics may be null, and the two-argument overload below
	/// always passes null. The constructor also sets the bxr flag.
	/// </summary>
	internal spr᪺(et page, SizeF pageSize,
		Graphics g)
	{
		if (page == null)
			throw new ArgumentException(
				"et can not be null. " +
				"It's hard to render without a Document");
		this.graphics = g;
		_page = page;
		bxr = true;
		this.pageSize = pageSize;
	}

    internal spr᪺(et page, SizeF pageSize)
      : this(page, pageSize, null)
    {
    }

    /// <summary>
    /// A path that does not exist is skipped without error. The font loader is set to null by
    /// ReleaseFields, so this must be called before the renderer is released.
    /// </summary>
    internal void AddFontFiles(List<string> paths)
    {
      foreach (string path in paths)
      {
        if (System.IO.File.Exists(path))
        {
          htmlImageHelper.AddFontFile(path);
        }
      }
    }

    internal void DrawNoticeText()
    {
      // The same call supplies both the text and the font family name. The text is passed with
      // horizontal direction, red 11-point type, and a rectangle at the origin whose width and
      // height are float.MaxValue.
      string text = WelriTec.BookmarkStart.b("", 4);
      TextFrameDrawingInfo format = new TextFrameDrawingInfo();
      format.TextDirection = WelriTec.Rendering.DrawingTextDirection.Horizontal;
      ᜀ(text, format, new Font(WelriTec.BookmarkStart.b("", 4), 11f), Color.Red,
        new RectangleF(0f, 0f, float.MaxValue, float.MaxValue), new StringFormat());
    }

    internal void RenderHeaderFooterContexts()
    {
      // The keys are copied and sorted so the contexts are replayed in ascending key order, since
      // Dictionary enumeration order is not defined. For example, keys 3, 1 and 2 are replayed as
      // 1, 2, 3.
      List<int> keys = new List<int>(HeaderFooterContexts.Keys);
      keys.Sort();
      foreach (int key in keys)
      {
        HeaderFooterContexts[key].ᜁ(this);
      }
      // The queue is emptied after replay and the pass counter returns to 1, so the next page
      // starts with no pending contexts.
      HeaderFooterContexts.Clear();
      pageCaculatePass = 1;
    }

	#endregion mathethod

    /// <summary>
    /// The getter returns the live list, so changes a caller makes to it change this renderer's
    /// data.
    /// </summary>
    public List<Dictionary<string, RectangleF>> PageBookmarkNames
    {
        get{return pageBookmarkNames;}
    }

	#region Caches
    /// <summary>
    /// ThreadStatic fields must not have initializers, because an initializer would run only on the
    /// first thread. Each getter below creates its dictionary the first time a given thread reads
    /// it.
    /// </summary>
    [ThreadStatic]
    private static Dictionary<FontFamily, FontFamilyMetrics> fontFamilyCache;

    [ThreadStatic]
    private static Dictionary<Font, FontMetrics> fontCacheDictionary;

    /// <summary>
    /// Gets the caches of FontFamily object.
    /// </summary>
    private Dictionary<FontFamily, FontFamilyMetrics> FontFamilyCacheDictionary
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        if (fontFamilyCache == null)
          fontFamilyCache = new Dictionary<FontFamily, FontFamilyMetrics>();

        return fontFamilyCache;
      }
    }

    /// <summary>
    /// Gets the caches of cfontandformat object.
    /// </summary>
    private Dictionary<Font, FontMetrics> FontCacheDictionary
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        if (fontCacheDictionary == null)
        {
          fontCacheDictionary = new Dictionary<Font, FontMetrics>();
        }
        return fontCacheDictionary;
      }
    }

    [ThreadStatic]
    private static Dictionary<string, Font> _fontDic;
    /// <summary>
    /// Fonts stored here are owned by the cache and disposed in ReleaseFields.
    /// </summary>
    private Dictionary<string, Font> FontDictionary
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        if (_fontDic == null)
          _fontDic = new Dictionary<string, Font>();
        return _fontDic;
      }
    }

    /// <summary>
    /// These two format caches are created lazily like the thread-static ones, but ReleaseFields in
    /// this class does not clear them.
    /// </summary>
    private Dictionary<__ndf9c5f253ebabc29df565b46,
      FontMetrics> FormatFontCache
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        if (bzn == null)
          bzn = new
            Dictionary<__ndf9c5f253ebabc29df565b46,
                FontMetrics>();
        return bzn;
      }
    }

    private Dictionary<string, __ndf9c5f253ebabc29df565b46> FormatCachingTable
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        if (bzo == null)
          bzo =
            new Dictionary<string, __ndf9c5f253ebabc29df565b46>();
        return bzo;
      }
    }
    #endregion
  
    internal et Page
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return _page; }
    }

    internal List<Footnote> Footnotes
    {
        get
        {
            if (footnotes == null)
                footnotes = new List<Footnote>();
            return footnotes;
        }
    }
    public si ZalviTraOption
    {
        get
        {
            return zalviTraOption;
        }
        set
        {
            this.zalviTraOption = value;
        }
    }

    /// <summary>
    /// The setter accepts null. The next read then creates a fresh empty collection instead of
    /// returning null.
    /// </summary>
    internal gp Regions
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        if (regions == null)
          regions = new gp();

        return regions;
      }
      set
      {
        this.regions = value;
      }
    }

    internal IPageLayoutVisitor YoungestWidget
    {
      get { return youngestWidget; }
      set { youngestWidget = value; }
    }

    private SizeF PageSize
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
            return this.pageSize;
		}
	}

	internal bool IsEndOfLine
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return isEndOfLine;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			isEndOfLine = value;
		}
	}

    /// <summary>
    /// This is false unless the renderer is at end of line and the youngest widget is a
    /// DualPassVisitor. In that case it returns the visitor's UseAlternate value.
    /// </summary>
    internal bool IsEndOfLineFlagged
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        if (IsEndOfLine && YoungestWidget is RendererBase.DualPassVisitor)
          return (YoungestWidget as RendererBase.DualPassVisitor).UseAlternate;
        return false;
      }
    }

    /// <summary>
    /// This is the complement of IsEndOfLineFlagged only when both of its conditions hold.
    /// Otherwise both properties are false.
    /// </summary>
    internal bool IsEndOfLineUnflagged
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        if (IsEndOfLine && YoungestWidget is RendererBase.DualPassVisitor)
          return !((YoungestWidget as RendererBase.DualPassVisitor).UseAlternate);
        return false;
      }
    }

    internal bool IsInHeaderFooterRegion
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return isInHeaderFooterRegion; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        isInHeaderFooterRegion = value;
      }
    }

    internal bool isEmptyPage
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return _isEmptyPage; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        _isEmptyPage = value;
      }
    }

    internal bool IsRetrieveLineCount
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return _isRetrieveLineCount; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        _isRetrieveLineCount = value;
      }
    }

    /// <summary>
    /// As with Regions, assigning null here is undone by the next read, which supplies a new empty
    /// list.
    /// </summary>
    internal List<Dictionary<string, LayoutEntry>> BookmarkCoordinatesList
    {
        get
        {
            if (bookmarkCoordinatesList == null)
            {
                bookmarkCoordinatesList =
                  new List<Dictionary<string, LayoutEntry>>();
            }
            return bookmarkCoordinatesList;
        }
        set { bookmarkCoordinatesList = value; }
    }

    /// <summary>
    /// The field is already initialized, so the lazy check only matters after the setter has been
    /// given null.
    /// </summary>
    internal List<BookmarkLevel> BookmarkLevels
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (bookmarkLevels == null)
				bookmarkLevels = new List<BookmarkLevel>();
			return bookmarkLevels;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
        {
            bookmarkLevels = value;
        }
	}
    internal BookmarkLevel CurrentBookmarkLevel
    {
        get
        {
            return currentBookmarkLevel;
        }
        set
        {
            currentBookmarkLevel = value;
        }
    }
    /// <summary>
    /// This is the same field that drawing uses, so with the constructors that take a Graphics,
    /// measuring and drawing share one surface. Setting it replaces that surface without disposing
    /// the old one.
    /// </summary>
    internal Graphics MeasureGraphics
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return graphics; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
            if (graphics != value)
                graphics = value;
        }
	}

    internal RectangleF headerFooterBookmarkRect
      = new RectangleF();
    internal Dictionary<int, spr᪁> HeaderFooterContexts
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        if (headerFooterContextsTable == null)
        {
          headerFooterContextsTable =
          new Dictionary<int, spr᪁>();
        }
        return headerFooterContextsTable;
      }
    }
    /// <summary>
    /// RenderHeaderFooterContexts resets this counter to 1 after each replay.
    /// </summary>
    internal int pageCaculatePass = 1;

    private string spaceText = space.ToString();
    private string nonBreakingSpace = "\u00A0";
    private List<Dictionary<string, RectangleF>>
      pageBookmarkNames =
      new List<Dictionary<string, RectangleF>>();
    private string ParaAfterNumTab = "";
    private List<BookmarkLevel> bookmarkLevels = new
      List<BookmarkLevel>();
    private List<Dictionary<string, LayoutEntry>>
      bookmarkCoordinatesList =
        new List<Dictionary<string,
          LayoutEntry>>();
    private cq XtraSpaceResolver
      = new cq();
    private FontLoader
      htmlImageHelper = new FontLoader();
    #region 私有字段
    private float lastPageWidth = float.MinValue;
    private float lastPageHeight = float.MinValue;
    private Graphics graphics;
    private IPageLayoutVisitor youngestWidget;
    private et _page;
    private Bitmap buffer;
    private bool _isEmptyPage;
    private bool _isRetrieveLineCount;
    private bool isInHeaderFooterRegion;
    internal WelriTec.Documents.Paragraph currentParagraph;
    internal TextRange currentTextRange;
    internal Field currentField;
    private bool isHtmlImgField;
    private bool isEndOfLine;
    private List<Footnote> footnotes;
    private BookmarkLevel currentBookmarkLevel;
    private Dictionary<int, spr᪁> headerFooterContextsTable;
    private si zalviTraOption;
    private SizeF pageSize;
    private gp regions;
    #endregion
}
