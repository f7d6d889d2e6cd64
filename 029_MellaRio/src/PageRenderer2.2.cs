/*
 * Sets up and draws one page. The content size lives in the display editor, and Initialize creates
 * every child object: margins, header, scroll bar, overlay, sheets, styles and formatter.
 * Dispose(bool) releases them together. RenderPage and Repaint both choose between
 * LayoutEngine.RenderChartElements and LayoutSolver.Render according to IsSupportedKind. Repaint
 * also draws the background frame first, then dispatches to the event router with the Canvas, and
 * finally stamps each nested page from PageImages onto the canvas as an EMF image. Page sizes
 * account for the outline line width, and extents can be mapped into a fixed 4000-unit space.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

internal class PageRenderer2 : CellSink2
{
	private Canvas canvas;

	private AxisScale3 leftMargin;

	private AxisScale3 rightMargin;

	private AxisScale3 topMargin;

	private AxisScale3 bottomMargin;

	private ScrollBarControl scrollBar;

	private TokenKind5 elementKind;

	private SegmentCollection sheets;

	/// <summary>
	/// Main cell editor; its width and height are the content size that every size and bounds
	/// calculation here reads.
	/// </summary>
	private CellEditor display;

	private CellEditor header;

	private PageScroller scroller;

	private bool isLayoutDirty;

	private bool autoFit;

	private bool isGridVisible;

	private ModelPartition overlay;

	private AxisScale3 centerMargin;

	private int cellWidth;

	private int cellHeight;

	private int pageWidth;

	private int gap;

	private int padding;

	private int maxHeight;

	private HsvColorPicker headerStyle;

	private HsvColorPicker footerStyle;

	private HsvColorPicker bodyStyle;

	private FormatterBase formatter;

	private bool isPrintable;

	private bool isEnabled;

	private bool isFocusable;

	private bool isDirty;

	private string title;

	/// <summary>
	/// Nested page renderers that Repaint draws on top of this page and that Dispose(true)
	/// disposes.
	/// </summary>
	private PageImageList pageImages;

	private bool isVisible;

	private int scale;

	private ColorSchemeSet colorScheme;

	private int leftOffset;

	private int topOffset;

	private ColorPalette printOptions;

	private Document3 eventRouter;

	private int borderWidth;

	private int rowCount;

	private int headerHeight;

	private RectangleF clipBounds;

	private float zoomFactor;

	internal bool layoutPending;

	internal AxisScale3 referenceScale;

	internal double referenceWidth;

	internal double referenceHeight;

	internal int extentLeft;

	internal int extentTop;

	internal int extentWidth;

	internal int extentHeight;

	internal bool renderPending;

	/// <summary>
	/// True only while RenderPage is between its prepare step and the end of the element rendering.
	/// </summary>
	private bool isDrawn;

	/// <summary>
	/// Makes repeated Dispose calls no-ops once the first one has run.
	/// </summary>
	private bool disposed;

	public PageRenderer2(Font font, Color color)
	{
		Initialize(font, color);
	}

	public PageRenderer2()
	{
		Initialize(null, Color.Empty);
	}

	/// <summary>
	/// Shared by both constructors, so both start from the same defaults: a 480 by 288 content
	/// area, scale 2, and right, bottom and center margins disabled while left and top stay
	/// enabled.
	/// </summary>
	private void Initialize(Font font, Color color)
	{
		scale = 2;
		colorScheme = new ColorSchemeSet();
		display = new CellEditor(this, this, (ShapeKind)0, (BarOrientation)0);
		display.Width(480);
		display.Height(288);
		display.GetColor();
		display.ApplyFont(font);
		// Color.Empty, which the parameterless constructor passes, leaves the editor's own color
		// unchanged.
		if (!color.IsEmpty)
		{
			display.SetColor(color);
		}
		leftMargin = new AxisScale3(this, (ScaleMode)0);
		rightMargin = new AxisScale3(this, (ScaleMode)2);
		rightMargin.Enabled = false;
		topMargin = new AxisScale3(this, (ScaleMode)1);
		bottomMargin = new AxisScale3(this, (ScaleMode)3);
		bottomMargin.Enabled = false;
		centerMargin = new AxisScale3(this, (ScaleMode)4);
		centerMargin.Enabled = false;
		scroller = new PageScroller(this);
		isLayoutDirty = false;
		autoFit = true;
		isGridVisible = true;
		overlay = new ModelPartition(this, this, (ShapeKind)10);
		sheets = new SegmentCollection(this);
		header = new CellEditor(this, this, (ShapeKind)1, (BarOrientation)1);
		scrollBar = new ScrollBarControl(this, this, (ShapeKind)8, (BarOrientation)10);
		elementKind = (TokenKind5)14;
		cellWidth = 100;
		cellHeight = 150;
		pageWidth = 150;
		maxHeight = 100;
		gap = 15;
		padding = 20;
		headerStyle = new HsvColorPicker(this);
		footerStyle = new HsvColorPicker(this);
		bodyStyle = new HsvColorPicker(this);
		formatter = new FormatterBase(this);
		eventRouter = new Document3(this);
		isPrintable = false;
		isEnabled = true;
		isFocusable = true;
		isDirty = false;
		title = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		pageImages = new PageImageList();
		isVisible = true;
		printOptions = new ColorPalette();
	}

	/// <summary>
	/// Never returns 0: an unset width reports 1, so ScaledBounds and other callers that divide by
	/// the content width stay finite.
	/// </summary>
	public int ContentWidth()
	{
			if (display.Width() == 0)
			{
				return 1;
			}
			return display.Width();
		}

	/// <summary>
	/// Throws for values below 1, so a zero or negative width can only come from the editor itself,
	/// never through this setter.
	/// </summary>
	public void ContentWidth(int value)
	{
			if (value < 1)
			{
				throw new Exception("BottomMargin should not be less than 0.");
			}
			display.Width(value);
		}

	public int ContentHeight()
	{
			if (display.Height() == 0)
			{
				return 1;
			}
			return display.Height();
		}

	/// <summary>
	/// Accepts 1 and above; anything lower throws without touching the editor.
	/// </summary>
	public void ContentHeight(int value)
	{
			if (value >= 1)
			{
				display.Height(value);
				return;
			}
			throw new Exception("Columns option value should not be less than 1.");
		}

	public int LeftOffset
	{
		get
		{
			return leftOffset;
		}
		set
		{
			leftOffset = value;
		}
	}

	public int TopOffset
	{
		get
		{
			return topOffset;
		}
		set
		{
			topOffset = value;
		}
	}

	internal AxisScale3 LeftMargin() => leftMargin;

	public AttributeSource LeftMarginView() => leftMargin;

	internal AxisScale3 RightMargin() => rightMargin;

	public AttributeSource RightMarginView() => rightMargin;

	internal CellEditor Display() => display;

	public CellBase DisplayView => display;

	internal PageScroller Scroller() => scroller;

	public IScroller ScrollerView() => scroller;

	public int CellWidth()
	{
			return cellWidth;
		}

	/// <summary>
	/// Values outside 20 to 2000 are ignored silently and the previous width stays; for example 10
	/// leaves the default 100.
	/// </summary>
	public void CellWidth(int value)
	{
			if (value < 20)
			{
				return;
			}
			if (value > 2000)
			{
				return;
			}
			cellWidth = value;
		}

	public int CellHeight()
	{
			return cellHeight;
		}

	/// <summary>
	/// Ignores values outside 0 to 500 without an error, keeping the current height.
	/// </summary>
	public void CellHeight(int value)
	{
			if (value < 0)
			{
				return;
			}
			if (value > 500)
			{
				return;
			}
			cellHeight = value;
		}

	public int PageWidth()
	{
			return pageWidth;
		}

	/// <summary>
	/// A value from 0 to 500 is stored and copied to every sheet's HeaderMargin, so the sheets stay
	/// in step with the page; values outside that range change nothing.
	/// </summary>
	public void PageWidth(int value)
	{
			if (value < 0)
			{
				return;
			}
			if (value <= 500)
			{
				pageWidth = value;
				foreach (DataSeries2 item in sheets)
				{
					item.HeaderMargin = value;
				}
			}
		}

	public int Gap()
	{
			return gap;
		}

	public void Gap(int value)
	{
			gap = value;
		}

	public int MaxHeight
	{
		get
		{
			return maxHeight;
		}
		set
		{
			maxHeight = value;
		}
	}

	public bool IsFocusable
	{
		get
		{
			return isFocusable;
		}
		set
		{
			isFocusable = value;
		}
	}

	public bool IsEnabled
	{
		get
		{
			return isEnabled;
		}
		set
		{
			isEnabled = value;
		}
	}

	internal FormatterBase FormatterAccess() => formatter;

	public ElementOptions Formatter => formatter;

	public bool IsLayoutDirty()
	{
			return isLayoutDirty;
	}

	public void IsLayoutDirty(bool value)
	{
			isLayoutDirty = value;
	}

	public bool AutoFit()
	{
			return autoFit;
		}

	public void AutoFit(bool value)
	{
			autoFit = value;
		}

	public bool IsGridVisible
	{
		get
		{
			return isGridVisible;
		}
		set
		{
			isGridVisible = value;
		}
	}

	internal ModelPartition OverlayAccess() => overlay;

	public IOverlay OverlayView => overlay;

	internal SegmentCollection Sheets() => sheets;

	public ISegmentContainer SheetsView() => sheets;

	internal CellEditor HeaderAccess() => header;

	public CellBase HeaderView() => header;

	public bool IsDirty()
	{
			return isDirty;
		}

	public void IsDirty(bool value)
	{
			isDirty = value;
		}

	public int Padding()
	{
			return padding;
		}

	public void Padding(int value)
	{
			padding = value;
		}

	internal AxisScale3 TopMargin() => topMargin;

	public AttributeSource TopMarginView() => topMargin;

	internal AxisScale3 BottomMargin() => bottomMargin;

	public AttributeSource BottomMarginView => bottomMargin;

	internal AxisScale3 CenterMargin() => centerMargin;

	public AttributeSource CenterMarginView => centerMargin;

	internal ScrollBarControl ScrollBar() => scrollBar;

	public CoordinateBox ScrollBarView() => scrollBar;

	public TokenKind5 ElementKindValue()
	{
			return elementKind;
		}

	public void ElementKindValue(TokenKind5 value)
	{
			elementKind = value;
		}

	internal HsvColorPicker HeaderStyle() => headerStyle;

	public ControlBase HeaderStyleView => headerStyle;

	internal HsvColorPicker FooterStyle() => footerStyle;

	public ControlBase FooterStyleView => footerStyle;

	internal HsvColorPicker BodyStyle => bodyStyle;

	public ControlBase BodyStyleView => bodyStyle;

	public bool IsPrintable()
	{
			return isPrintable;
	}

	public void IsPrintable(bool value)
	{
			isPrintable = value;
	}

	public string Title
	{
		get
		{
			return title;
		}
		set
		{
			title = value;
		}
	}

	public bool IsVisible
	{
		get
		{
			return isVisible;
		}
		set
		{
			isVisible = value;
		}
	}

	public IImageList PageImages => pageImages;

	public int Scale()
	{
			return scale;
		}

	public void Scale(int value)
	{
			scale = value;
		}

	internal ColorSchemeSet ColorScheme() => colorScheme;

	/// <summary>
	/// Replaces the colors of the color scheme's palette with the given array.
	/// </summary>
	public void ApplyColors(Color[] colors)
	{
		colorScheme.GetPalette().SetColors(colors);
	}

	/// <summary>
	/// Returns true for a fixed set of element kinds; RenderPage and Repaint send those kinds to
	/// LayoutEngine.RenderChartElements and every other kind to LayoutSolver.Render.
	/// </summary>
	internal bool IsSupportedKind()
	{
		switch ((int)ElementKindValue)
		{
		case 3:
		case 4:
		case 5:
		case 9:
		case 10:
		case 11:
		case 17:
		case 18:
		case 19:
		case 20:
		case 21:
		case 22:
		case 23:
		case 24:
		case 25:
		case 26:
		case 27:
		case 28:
		case 29:
		case 30:
		case 31:
		case 32:
		case 33:
		case 34:
		case 43:
		case 45:
		case 48:
		case 50:
		case 51:
		case 52:
		case 53:
		case 54:
		case 55:
		case 56:
		case 69:
		case 70:
		case 71:
		case 72:
			return true;
		default:
			return false;
		}
	}

	internal Document3 EventRouterAccess()
	{
			return eventRouter;
		}

	internal void EventRouterAccess(Document3 value)
	{
			eventRouter = value;
		}

	internal Font CellFont() => display.ResolveFont();

	internal Color CellColor => display.GetColor();

	internal int BorderWidth()
	{
			return borderWidth;
		}

	internal void BorderWidth(int value)
	{
			borderWidth = value;
		}

	internal int RowCount()
	{
			return rowCount;
		}

	internal void RowCount(int value)
	{
			rowCount = value;
		}

	internal int HeaderHeight()
	{
			return headerHeight;
		}

	internal void HeaderHeight(int value)
	{
			headerHeight = value;
		}

	internal RectangleF ClipBounds()
	{
			return clipBounds;
		}

	internal void ClipBounds(RectangleF value)
	{
			clipBounds = value;
		}

	internal float ZoomFactor
	{
		get
		{
			return zoomFactor;
		}
		set
		{
			zoomFactor = value;
		}
	}

	/// <summary>
	/// Maps the stored extents into a 4000-unit space relative to the content size, rounding to the
	/// nearest unit. For example, extentLeft 120 with content width 480 gives 120*4000/480 + 0.5 =
	/// 1000.5, which truncates to 1000.
	/// </summary>
	internal Rectangle ScaledBounds()
	{
			return new Rectangle((int)(extentLeft * 4000f / ContentWidth() + 0.5), (int)(extentTop * 4000f / ContentHeight() + 0.5), (int)(extentWidth * 4000f / ContentWidth() + 0.5), (int)(extentHeight * 4000f / ContentHeight() + 0.5));
		}

	/// <summary>
	/// Stores the four extent values that ScaledBounds later converts.
	/// </summary>
	internal void SetExtents(int left, int top, int width, int height)
	{
		extentLeft = left;
		extentTop = top;
		extentWidth = width;
		extentHeight = height;
	}

	public Size PageSize
	{
		get
		{
			// The layout is updated first so that LineWidth reflects the current settings. A line
			// width of 1 or less adds nothing; a wider line is added to both dimensions, so 480 by
			// 288 with width 4 becomes 484 by 292.
			Display().Layout().Update();
			int num = Display().Layout().LineWidth;
			if (num <= 1)
			{
				return new Size(ContentWidth(), ContentHeight());
			}
			return new Size(ContentWidth() + num, ContentHeight() + num);
		}
	}

	internal Rectangle PageBounds()
	{
			// Offsets the content by half the line width, using integer division, so the outline
			// fits inside PageSize; width 4 gives origin (2,2) and width 3 gives (1,1).
			Display().Layout().Update();
			int num = Display().Layout().LineWidth;
			int num2;
			int y = (num2 = num / 2);
			return new Rectangle(num2, y, ContentWidth(), ContentHeight());
		}

	/// <summary>
	/// The left and top checks run before the right and bottom ones, so for a rectangle larger than
	/// the content the right and bottom alignment is what remains.
	/// </summary>
	internal void ClampToPage(ref RectangleF A_0)
	{
		if (A_0.X < 0f)
		{
			A_0.X = 0f;
		}
		if (A_0.Y < 0f)
		{
			A_0.Y = 0f;
		}
		if (A_0.Right > ContentWidth())
		{
			A_0.X = ContentWidth() - A_0.Width;
		}
		if (A_0.Bottom > ContentHeight())
		{
			A_0.Y = ContentHeight() - A_0.Height;
		}
	}

	public ColorPalette PrintOptions()
	{
			return printOptions;
	}

	public void PrintOptions(ColorPalette value)
	{
			printOptions = value;
	}

	/// <summary>
	/// Prepares the layout and editor, then renders the elements through the engine that matches
	/// the element kind, with the drawing flag set around the call.
	/// </summary>
	public void RenderPage()
	{
		Display().Layout().Update();
		Display().Editor().Prepare();
		isDrawn = true;
		if (IsSupportedKind())
		{
			LayoutEngine.RenderChartElements(this);
		}
		else
		{
			LayoutSolver.Render(this);
		}
		isDrawn = false;
	}

	internal bool IsDrawn() => isDrawn;

	public Canvas Canvas
	{
		get
		{
			return canvas;
		}
		set
		{
			canvas = value;
		}
	}

	/// <summary>
	/// The steps run in this order: background frame first, then the page elements, then the event
	/// router dispatch on Canvas, then the nested page images drawn on top. Canvas is read here, so
	/// it must be assigned beforehand.
	/// </summary>
	public void Repaint()
	{
		DrawBackground();
		if (IsSupportedKind())
		{
			LayoutEngine.RenderChartElements(this);
		}
		else
		{
			LayoutSolver.Render(this);
		}
		EventRouterAccess().Dispatch(Canvas);
		DrawPageImages();
	}

	private void DrawBackground()
	{
		int num = Display().Layout().LineWidth;
		Display().Layout().Update();
		Display().Editor().Prepare();
		Size size = PageSize;
		Rectangle r = new Rectangle(0, 0, size.Width, size.Height);
		RectangleF a_;
		// With a thick line, the frame starts half a line inside the page and keeps the full
		// content size. Otherwise it starts at the origin and is one pixel smaller, so 480 wide
		// becomes 479 and a one-pixel outline stays inside the page.
		if (num > 1)
		{
			float width = ContentWidth();
			float height = ContentHeight();
			a_ = new RectangleF((float)num / 2f, (float)num / 2f, width, height);
		}
		else
		{
			float width2 = ContentWidth() - 1;
			float height2 = ContentHeight() - 1;
			a_ = new RectangleF(0f, 0f, width2, height2);
		}
		// A visible grid clips to the whole page and outlines a plain rectangle; a hidden grid
		// draws a frame with corner radius 13.
		if (IsGridVisible)
		{
			Display().Editor().SetClip(r);
			Display().Layout().Outline(a_);
		}
		else
		{
			DrawRoundedFrame(a_.X, a_.Y, a_.Width, a_.Height, 13f);
		}
	}

	/// <summary>
	/// Builds a closed path of four quarter arcs with diameter twice A_4, one at each corner,
	/// joined by straight edges. It then clips the editor to that path and outlines it.
	/// </summary>
	private void DrawRoundedFrame(float A_0, float A_1, float A_2, float A_3, float A_4)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddLine(A_0 + A_4, A_1, A_0 + A_2 - A_4 * 2f, A_1);
		graphicsPath.AddArc(A_0 + A_2 - A_4 * 2f, A_1, A_4 * 2f, A_4 * 2f, 270f, 90f);
		graphicsPath.AddLine(A_0 + A_2, A_1 + A_4, A_0 + A_2, A_1 + A_3 - A_4 * 2f);
		graphicsPath.AddArc(A_0 + A_2 - A_4 * 2f, A_1 + A_3 - A_4 * 2f, A_4 * 2f, A_4 * 2f, 0f, 90f);
		graphicsPath.AddLine(A_0 + A_2 - A_4 * 2f, A_1 + A_3, A_0 + A_4, A_1 + A_3);
		graphicsPath.AddArc(A_0, A_1 + A_3 - A_4 * 2f, A_4 * 2f, A_4 * 2f, 90f, 90f);
		graphicsPath.AddLine(A_0, A_1 + A_3 - A_4 * 2f, A_0, A_1 + A_4);
		graphicsPath.AddArc(A_0, A_1, A_4 * 2f, A_4 * 2f, 180f, 90f);
		graphicsPath.CloseFigure();
		Display().Editor().SetClip(graphicsPath);
		Display().Layout().Outline(graphicsPath);
	}

	private void DrawPageImages()
	{
		for (int i = 0; i < PageImages.Count; i++)
		{
			PageRenderer2 page = pageImages.GetPage(i);
			// Each nested page is exported into memory as an EMF at its own PageSize, and the page
			// cache is flushed before the stream is read.
			using (MemoryStream memoryStream = new MemoryStream())
			{
				int mode = ImageExporter2.DefaultMode;
				Size size = page.PageSize;
				int width = size.Width;
				Size size2 = page.PageSize;
				Canvas context = ImageExporter2.ExportImage(mode, width, size2.Height, ImageFormat.Emf, null, memoryStream, page);
				context.FlushPageCache();
				// An empty stream means nothing was exported, so that page is skipped instead of
				// being handed to Image.FromStream.
				if (memoryStream.Length != 0L)
				{
					// Writing leaves the stream position at the end, so it has to be rewound
					// before the image can be decoded.
					memoryStream.Seek(0L, SeekOrigin.Begin);
					using (Image image = Image.FromStream(memoryStream))
					{
						// Draws the image at the nested page's offsets, scaled to its content size
						// rather than to its PageSize.
						Canvas.DrawImage(image, page.LeftOffset, page.TopOffset, page.ContentWidth(), page.ContentHeight());
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs the non-disposing path, which only sets the disposed flag. The finally block makes sure
	/// the base release still runs if that path throws.
	/// </summary>
	protected override void ReleaseUnmanaged()
	{
		try
		{
			Dispose(false);
		}
		finally
		{
			base.ReleaseUnmanaged();
		}
	}

	/// <summary>
	/// Disposes the child objects and suppresses finalization, because the managed children have
	/// already been released.
	/// </summary>
	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose(bool disposing)
	{
		if (disposed)
		{
			return;
		}
		// Child objects are disposed only on the explicit Dispose path, not when ReleaseUnmanaged
		// calls this method.
		if (disposing)
		{
			if (scrollBar != null)
			{
				scrollBar.Dispose();
			}
			if (header != null)
			{
				header.Dispose();
			}
			if (display != null)
			{
				display.Dispose();
			}
			if (overlay != null)
			{
				overlay.Dispose();
			}
			if (scroller != null)
			{
				scroller.Dispose();
			}
			if (headerStyle != null)
			{
				headerStyle.Dispose();
			}
			if (footerStyle != null)
			{
				footerStyle.Dispose();
			}
			if (bodyStyle != null)
			{
				bodyStyle.Dispose();
			}
			if (formatter != null)
			{
				formatter.Dispose();
			}
			if (leftMargin != null)
			{
				leftMargin.Dispose();
			}
			if (rightMargin != null)
			{
				rightMargin.Dispose();
			}
			if (topMargin != null)
			{
				topMargin.Dispose();
			}
			if (bottomMargin != null)
			{
				bottomMargin.Dispose();
			}
			if (centerMargin != null)
			{
				centerMargin.Dispose();
			}
			// Each sheet is disposed in index order, and null entries are skipped.
			if (sheets != null)
			{
				for (int i = 0; i < sheets.Count; i++)
				{
					DataSeries2 series = sheets.GetItem(i);
					if (series != null)
					{
						series.Dispose();
					}
				}
			}
			// Nested pages are disposed in turn, which releases their own children through this
			// same method; null entries are skipped.
			if (pageImages != null)
			{
				for (int j = 0; j < pageImages.Count; j++)
				{
					PageRenderer2 page = pageImages.GetPage(j);
					if (page != null)
					{
						page.Dispose();
					}
				}
			}
		}
		disposed = true;
	}
}
