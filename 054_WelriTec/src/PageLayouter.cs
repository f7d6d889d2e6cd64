/*
 * Lays out a document into a list of pages and holds the state that the layout passes share.
 * LayoutDocument and LayoutNorvoTor attach this instance to the document and start from its first
 * section. They then register fonts and run TryLayoutDocument; on a false result they walk every
 * produced page before returning the page list. Most of the remaining methods are get/set pairs
 * over single fields, through which other code reads and changes layout state between passes.
 * ReleaseFields, reached from Dispose or the finalizer, disposes the pages, the image registry and
 * the font resolver and leaves the page list and working lists null.
 */
using System;
using System.Collections.Generic;
using WelriTec.Documents;

internal partial class PageLayouter : LayoutBase, System.IDisposable
{
	/// <summary>
	/// Page currently being filled; RootBlock returns it and ReleaseFields clears it.
	/// </summary>
	private PageItem currentPage;
	/// <summary>
	/// Set by both layout entry points from their argument; stays null when the argument is not a
	/// BodyElement.
	/// </summary>
	private BodyElement document;
	/// <summary>
	/// Starts as the document's first section in both layout entry points; CurrentColumn reads its
	/// columns.
	/// </summary>
	private WelriTec.Interface.ISection currentSection;
	private FontResolver carryover;
	/// <summary>
	/// Result of layout, returned by both entry points and by Pages; PageCount reads its Count.
	/// </summary>
	private PageList pages = new PageList();
	internal const int MaxLayoutPasses = 300;
	internal const long MaxCacheBytes = 10485760L;
	/// <summary>
	/// Set back to true after a layout run in which TryLayoutDocument returned false.
	/// </summary>
	private bool firstPageLinked = true;
	/// <summary>
	/// Parity source for IsEvenPage.
	/// </summary>
	private int pageIndex;
	/// <summary>
	/// Index into the current section's Columns list, used by CurrentColumn.
	/// </summary>
	private int columnIndex;
	private int dpi = 96;
	/// <summary>
	/// Header and footer wrappers are built in the constructor with flags false and true and are
	/// only nulled on release.
	/// </summary>
	private PageLayouter.ColumnWrapper headerFormatter;
	private PageLayouter.ColumnWrapper footerFormatter;
	private float accumulatedHeight;
	private bool hasPendingBreak;
	internal bool IsCancelled;
	private System.Drawing.PointF lastLocation = default(System.Drawing.PointF);
	private System.Collections.Generic.List<WelriTec.HeaderFooter> headerFooterObjects = new System.Collections.Generic.List<WelriTec.HeaderFooter>();
	private float currentBottom;
	private float availableHeight;
	private float accumulatedHeight2;
	private float balancedHeight;
	private int lastPageIndex = -1;
	private bool isFirstPass = true;
	private bool isPaginated;
	private bool isColumnFlow;
	private float columnWidth;
	private bool columnsBalanced;
	private ImageRegistry imageRegistry;
	private System.Collections.Generic.List<float> columnHeights = new System.Collections.Generic.List<float>();
	private System.Collections.Generic.List<float> breakHeights = new System.Collections.Generic.List<float>();
	private System.Collections.Generic.List<bool> breakFlags = new System.Collections.Generic.List<bool>();
	private System.Collections.Generic.List<float> breakBottoms = new System.Collections.Generic.List<float>();
	private float bottomMargin;
	private System.Collections.Generic.List<System.Drawing.RectangleF> columnRects;
	private System.Collections.Generic.List<WelriTec.Documents.TextWrappingStyle> wrapStyles;
	private System.Collections.Generic.List<float> columnWidths;
	private System.Collections.Generic.Dictionary<WelriTec.Documents.Paragraph, int> paragraphIndexes;
	private System.Collections.Generic.List<int> breakPoints;
	private System.Collections.Generic.List<int> tabStops;
	private bool isProcessing;
	private WelriTec.Documents.Paragraph currentParagraph;
	internal bool IsFirstPass;
	internal bool IsSecondPass;
	/// <summary>
	/// ThreadStatic gives each thread its own copy, which defaults to false; the layout entry
	/// points set it to true and reset it only when TryLayoutDocument returns false.
	/// </summary>
	[ThreadStatic]
	internal static bool IsInitialized;
	private System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, BookmarkEntry>> deferredEntries = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, BookmarkEntry>>();
	/// <summary>
	/// Returns the stored list itself, so callers that change it change the layouter's state.
	/// </summary>
	internal System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, BookmarkEntry>> StyleDictionaries()
	{
		return this.deferredEntries;
	}
	internal void StyleDictionaries(System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, BookmarkEntry>> A_0)
	{
		this.deferredEntries = A_0;
	}
	private System.Collections.Generic.List<WelriTec.Documents.Rendering.BookmarkLevel> bookmarkLevels = new System.Collections.Generic.List<WelriTec.Documents.Rendering.BookmarkLevel>();
	internal System.Collections.Generic.List<WelriTec.Documents.Rendering.BookmarkLevel> BookmarkLevels()
	{
		return this.bookmarkLevels;
	}
	internal void BookmarkLevels(System.Collections.Generic.List<WelriTec.Documents.Rendering.BookmarkLevel> A_0)
	{
		this.bookmarkLevels = A_0;
	}
	private WelriTec.Documents.Rendering.BookmarkLevel bookmarkLevel;
	internal WelriTec.Documents.Rendering.BookmarkLevel BookmarkLevel()
	{
		return this.bookmarkLevel;
	}
	internal void BookmarkLevel(WelriTec.Documents.Rendering.BookmarkLevel A_0)
	{
		this.bookmarkLevel = A_0;
	}
	private WelriTec.ToPdfParameterList pdfParameters = new WelriTec.ToPdfParameterList();
	/// <summary>
	/// When set, this overrides pdfParameters in UsePsCoversion.
	/// </summary>
	protected System.Nullable<bool> usePsOverride;
	protected bool hasBorders;
	protected bool isWrapped;
	protected bool isKeepWithNext;
	protected bool isFloating;
	private WelriTec.Documents.ImageType imageType = WelriTec.Documents.ImageType.Metafile;
	internal System.Collections.Generic.Dictionary<string, int> BookmarkPages = new System.Collections.Generic.Dictionary<string, int>();
	/// <summary>
	/// Returns a fresh DefaultSettings on each call; nothing is cached.
	/// </summary>
	private DefaultSettings CreateDefaultSettings()
	{
		return new DefaultSettings();
	}
	private int currentLevel;
	internal int CurrentLevel()
	{
		return this.currentLevel;
	}
	internal void CurrentLevel(int A_0)
	{
		this.currentLevel = A_0;
	}
	internal int PageCount()
	{
		return this.Pages().Count;
	}
	private bool hasPriorBreak;
	/// <summary>
	/// Builds the image registry and both column wrappers up front, passing this instance to each
	/// wrapper.
	/// </summary>
	public PageLayouter()
	{
		this.imageRegistry = new ImageRegistry();
		this.headerFormatter = new PageLayouter.ColumnWrapper(this, false);
		this.footerFormatter = new PageLayouter.ColumnWrapper(this, true);
	}
	/// <summary>
	/// Runs ReleaseFields when Dispose was never called; Dispose suppresses this finalizer.
	/// </summary>
	~PageLayouter()
	{
		this.ReleaseFields();
	}
	/// <summary>
	/// Each field is null-checked before use and nulled afterward, so a repeated call finds nothing
	/// left to do. Pages are disposed one by one before the list is cleared, and collections are
	/// cleared before their references are dropped.
	/// </summary>
	public virtual void ReleaseFields()
	{
		this.currentPage = null;
		if (this.pages != null)
		{
			foreach (PageItem page in this.pages)
			{
				if (page != null)
				{
					page.Dispose();
				}
			}
			this.pages.Clear();
			this.pages = null;
		}
		if (this.headerFormatter != null)
		{
			this.headerFormatter = null;
		}
		if (this.footerFormatter != null)
		{
			this.footerFormatter = null;
		}
		if (this.headerFooterObjects != null)
		{
			this.headerFooterObjects.Clear();
			this.headerFooterObjects = null;
		}
		if (this.document != null)
		{
			(this.document as WelriTec.DocumentBase).hj = null;
			this.document = null;
		}
		this.currentSection = null;
		if (this.imageRegistry != null)
		{
			this.imageRegistry.Dispose();
			this.imageRegistry = null;
		}
		if (this.columnHeights != null)
		{
			this.columnHeights.Clear();
			this.columnHeights = null;
		}
		if (this.breakHeights != null)
		{
			this.breakHeights.Clear();
			this.breakHeights = null;
		}
		if (this.breakFlags != null)
		{
			this.breakFlags.Clear();
			this.breakFlags = null;
		}
		if (this.breakBottoms != null)
		{
			this.breakBottoms.Clear();
			this.breakBottoms = null;
		}
		if (this.columnRects != null)
		{
			this.columnRects.Clear();
			this.columnRects = null;
		}
		if (this.wrapStyles != null)
		{
			this.wrapStyles.Clear();
			this.wrapStyles = null;
		}
		if (this.columnWidths != null)
		{
			this.columnWidths.Clear();
			this.columnWidths = null;
		}
		if (this.paragraphIndexes != null)
		{
			this.paragraphIndexes.Clear();
			this.paragraphIndexes = null;
		}
		if (this.breakPoints != null)
		{
			this.breakPoints.Clear();
			this.breakPoints = null;
		}
		if (this.tabStops != null)
		{
			this.tabStops.Clear();
			this.tabStops = null;
		}
		if (this.deferredEntries != null)
		{
			this.deferredEntries.Clear();
			this.deferredEntries = null;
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
		if (this.carryover != null)
		{
			this.carryover.Dispose();
			this.carryover = null;
		}
	}
	/// <summary>
	/// SuppressFinalize comes after ReleaseFields so the finalizer does not release the fields a
	/// second time.
	/// </summary>
	public virtual void Dispose()
	{
		this.ReleaseFields();
		System.GC.Collect();
		System.GC.SuppressFinalize(this);
	}
	/// <summary>
	/// Throws DLSException when the argument is not a BodyElement and returns null when the
	/// document has no sections.
	/// </summary>
	public PageList LayoutDocument(WelriTec.Interface.IDocument A_0)
	{
		this.document = A_0 as BodyElement;
		if (this.document == null)
		{
			throw new WelriTec.Documents.DLSException(WelriTec.BookmarkStart.b("", 17));
		}
		else if (A_0.Sections.Count < 1)
		{
			return null;
		}
		else
		{
			(A_0 as WelriTec.Document).DocLayoter = this;
			(A_0 as WelriTec.Document).bhp = this.PdfParameters().UsePSCoversion;
			this.currentSection = A_0.Sections[0];
			(this.currentSection as LayoutItem2).__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(0);
			this.RegisterDocumentFonts();
			PageLayouter.IsInitialized = true;
			// A true result returns the pages at once, leaving IsInitialized true and skipping the
			// per-page pass.
			if (this.TryLayoutDocument())
			{
				(A_0 as WelriTec.Document).DocLayoter = null;
				return this.pages;
			}
			this.firstPageLinked = true;
			PageLayouter.IsInitialized = false;
			// Each page receives the final page count, 3 for a three-page result, and the
			// document's DocLayoter, which is still this instance here.
			int num = 0;
			int count = this.pages.Count;
			while (num < count)
			{
				PageItem page = this.pages[num];
				page.lho(count);
				page.lgx((A_0 as WelriTec.Document).DocLayoter);
				num++;
			}
			(A_0 as WelriTec.Document).DocLayoter = null;
			return this.pages;
		}
	}
	/// <summary>
	/// Runs the same steps as LayoutDocument, except that the per-page pass only hands each page
	/// the count and does not call lgx.
	/// </summary>
	internal PageList LayoutNorvoTor(WelriTec.Interface.IDocument A_0)
	{
		this.document = A_0 as BodyElement;
		if (this.document == null)
		{
			throw new WelriTec.Documents.DLSException(WelriTec.BookmarkStart.b("", 0));
		}
		else if (A_0.Sections.Count < 1)
		{
			return null;
		}
		else
		{
			(A_0 as WelriTec.Document).DocLayoter = this;
			(A_0 as WelriTec.Document).bhp = this.PdfParameters().UsePSCoversion;
			this.currentSection = A_0.Sections[0];
			(this.currentSection as LayoutItem2).__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(0);
			this.RegisterDocumentFonts();
			PageLayouter.IsInitialized = true;
			if (this.TryLayoutDocument())
			{
				(A_0 as WelriTec.Document).DocLayoter = null;
				return this.pages;
			}
			this.firstPageLinked = true;
			PageLayouter.IsInitialized = false;
			int num = 0;
			int count = this.pages.Count;
			while (num < count)
			{
				PageItem item = this.pages[num];
				item.lho(count);
				num++;
			}
			(A_0 as WelriTec.Document).DocLayoter = null;
			return this.pages;
		}
	}
	public PageList Pages()
	{
		return this.pages;
	}
	/// <summary>
	/// The override is checked first, then pdfParameters.UsePSCoversion.
	/// </summary>
	internal bool UsePsCoversion()
	{
		if (this.usePsOverride.HasValue)
		{
			return this.usePsOverride.Value;
		}
		if (this.pdfParameters != null)
		{
			return this.pdfParameters.UsePSCoversion;
		}
		return this.usePsOverride.Value;
	}
	/// <summary>
	/// Once called, the stored value takes priority over pdfParameters for every later read.
	/// </summary>
	internal void UsePsCoversion(bool A_0)
	{
		this.usePsOverride = new System.Nullable<bool>(A_0);
	}
	internal bool HasBorders()
	{
		return this.hasBorders;
	}
	internal void HasBorders(bool A_0)
	{
		this.hasBorders = A_0;
	}
	internal bool IsWrapped()
	{
		return this.isWrapped;
	}
	internal void IsWrapped(bool A_0)
	{
		this.isWrapped = A_0;
	}
	internal bool IsKeepWithNext()
	{
		return this.isKeepWithNext;
	}
	internal void IsKeepWithNext(bool A_0)
	{
		this.isKeepWithNext = A_0;
	}
	internal bool IsFloating()
	{
		return this.isFloating;
	}
	internal void IsFloating(bool A_0)
	{
		this.isFloating = A_0;
	}
	/// <summary>
	/// The getter never returns null, because a null field is replaced with new default parameters;
	/// the setter may store null, which the next get replaces.
	/// </summary>
	internal WelriTec.ToPdfParameterList PdfParameters()
	{
		if (this.pdfParameters == null)
		{
			this.pdfParameters = new WelriTec.ToPdfParameterList();
		}
		return this.pdfParameters;
	}
	internal void PdfParameters(WelriTec.ToPdfParameterList A_0)
	{
		this.pdfParameters = A_0;
	}
	public int ColumnIndex()
	{
		return this.columnIndex;
	}
	public void ColumnIndex(int A_0)
	{
		this.columnIndex = A_0;
	}
	public PageLayouter Self()
	{
		return this;
	}
	/// <summary>
	/// Origin reads and writes lastLocation, which starts at (0, 0).
	/// </summary>
	internal System.Drawing.PointF Origin()
	{
		return this.lastLocation;
	}
	internal void Origin(System.Drawing.PointF A_0)
	{
		this.lastLocation = A_0;
	}
	/// <summary>
	/// Returns availableHeight.
	/// </summary>
	internal float TopMargin()
	{
		return this.availableHeight;
	}
	/// <summary>
	/// LineSpacing reads and writes accumulatedHeight.
	/// </summary>
	internal float LineSpacing()
	{
		return this.accumulatedHeight;
	}
	internal void LineSpacing(float A_0)
	{
		this.accumulatedHeight = A_0;
	}
	internal PageItem RootBlock()
	{
		return this.currentPage;
	}
	internal WelriTec.Documents.ImageType ImageType()
	{
		return this.imageType;
	}
	internal void ImageType(WelriTec.Documents.ImageType A_0)
	{
		this.imageType = A_0;
	}
	internal WelriTec.Interface.ISection CurrentSection()
	{
		return this.currentSection;
	}
	/// <summary>
	/// Returns null when the current section has no columns; otherwise columnIndex must be a valid
	/// index into Columns.
	/// </summary>
	internal WelriTec.Column CurrentColumn()
	{
		if (this.CurrentSection().Columns.Count != 0)
		{
			return this.CurrentSection().Columns[this.columnIndex];
		}
		return null;
	}
	/// <summary>
	/// pageIndex 0 or 2 counts as even, and 1 or 3 as odd.
	/// </summary>
	protected bool IsEvenPage()
	{
		return this.pageIndex % 2 == 0;
	}
	public ImageRegistry RenderContext()
	{
		return this.imageRegistry;
	}
	internal WelriTec.Document Document()
	{
		return this.document as WelriTec.Document;
	}
	/// <summary>
	/// Writes isColumnFlow.
	/// </summary>
	internal void IsLayoutDone(bool A_0)
	{
		this.isColumnFlow = A_0;
	}
	/// <summary>
	/// Created on first access; if the setter stores null, the next call to the getter creates a
	/// new empty list.
	/// </summary>
	internal System.Collections.Generic.List<int> BreakPoints()
	{
		if (this.breakPoints == null)
		{
			this.breakPoints = new System.Collections.Generic.List<int>();
		}
		return this.breakPoints;
	}
	internal void BreakPoints(System.Collections.Generic.List<int> A_0)
	{
		this.breakPoints = A_0;
	}
	/// <summary>
	/// Created lazily in the same way as BreakPoints.
	/// </summary>
	internal System.Collections.Generic.List<int> TabStops()
	{
		if (this.tabStops == null)
		{
			this.tabStops = new System.Collections.Generic.List<int>();
		}
		return this.tabStops;
	}
	/// <summary>
	/// Created on first access and shared with callers by reference.
	/// </summary>
	internal System.Collections.Generic.Dictionary<WelriTec.Documents.Paragraph, int> ParagraphIndexes()
	{
		if (this.paragraphIndexes == null)
		{
			this.paragraphIndexes = new System.Collections.Generic.Dictionary<WelriTec.Documents.Paragraph, int>();
		}
		return this.paragraphIndexes;
	}
	internal bool IsProcessing()
	{
		return this.isProcessing;
	}
	internal void IsProcessing(bool A_0)
	{
		this.isProcessing = A_0;
	}
}
