/*
 * Holds the state of a page preview surface and draws it. The constructor builds the canvas
 * viewport (480 by 288 by default), the bars, rulers, bands, toolbar, overlay, zoom control and
 * page lists, and most members only read or write those fields, some with range checks.
 * RenderPreview and RefreshPreview use CanRenderPage to choose one of two layout routines from the
 * view mode. RefreshPreview also paints the background frame first, and after layout it renders
 * each child preview in the pages collection to an in-memory EMF and draws it onto Canvas, which
 * must be set beforehand. Dispose releases the owned parts and recursively disposes child previews
 * and page list series.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class PagePreview : IRecordReader
{
	/// <summary>
	/// Target surface for RefreshPreview and SavePicture; it is never created here, so it stays
	/// null until the Canvas property is set.
	/// </summary>
	private Canvas canvas;
	private LogarithmicAxis horizontalBar;
	private LogarithmicAxis verticalBar;
	private LogarithmicAxis rulerTop;
	private LogarithmicAxis rulerLeft;
	private RotatedTextBox zoomControl;
	private PatternKind2 viewMode;
	private SegmentCollection pageList;
	private CellViewport canvasViewport;
	private CellViewport overlay;
	private CellStyle11 renderer;
	private bool isPrinting;
	private bool isGridVisible;
	private bool allowZoom;
	private LayoutElement toolbar;
	private LogarithmicAxis cornerBar;
	private int zoomWidth;
	private int zoomHeight;
	private int gapVertical;
	private int borderSize;
	private int shadowSize;
	private int pageSpacing;
	private ShapeStyle headerBand;
	private ShapeStyle footerBand;
	private ShapeStyle bodyBand;
	private BrushPenHolder brushHolder;
	private bool isDirty;
	private bool isScrollable;
	private bool showGuides;
	private bool isReadOnly;
	private string statusText;
	/// <summary>
	/// Child previews; SavePicture draws each one onto this preview's Canvas, and Dispose disposes
	/// each.
	/// </summary>
	private EntryCollection4 pages;
	private bool isEnabled;
	private int activePage;
	private ContextHolder styleSet;
	private int offsetX;
	private int offsetY;
	private FormatContext rendererHost;
	/// <summary>
	/// Receives Canvas in RefreshPreview after layout; it can be replaced through LayoutEngineHost.
	/// </summary>
	private ElementCollection4 layoutEngine;
	private int dpiValue;
	private int deviceDpi;
	private int screenDpi;
	private RectangleF viewBounds;
	private float scaleFactor;
	internal bool PendingLayout;
	internal LogarithmicAxis ActiveBar;
	internal double ScrollX;
	internal double ScrollY;
	/// <summary>
	/// Clip rectangle in canvas pixels, set as a whole by SetClipBounds and rescaled by PageBounds.
	/// </summary>
	internal int ClipX;
	internal int ClipY;
	internal int ClipWidth;
	internal int ClipHeight;
	internal bool ClipEnabled;
	/// <summary>
	/// True only while RenderPreview runs its layout step, and read through IsRenderPending.
	/// </summary>
	private bool renderPending;
	/// <summary>
	/// Lets Dispose do its work once; any later call returns at once.
	/// </summary>
	private bool disposed;

	/// <summary>
	/// Chains to the main constructor with no font and Color.Empty, so the canvas colour keeps its
	/// default.
	/// </summary>
	public PagePreview()
		: this(null, Color.Empty)
	{
	}

	public PagePreview(Font font, Color color)
	{
		activePage = 2;
		styleSet = new ContextHolder();
		canvasViewport = new CellViewport(this, this, AreaKind.Canvas, BrushStyle.Canvas);
		canvasViewport.Width = 480;
		canvasViewport.Height = 288;
		canvasViewport.Color();
		canvasViewport.SetFont(font);
		// Color.Empty means no colour was given, so only a real colour overrides the viewport
		// default.
		if (!color.IsEmpty)
		{
			canvasViewport.Color(color);
		}

		horizontalBar = new LogarithmicAxis(this, ElementKind.HorizontalBar);
		verticalBar = new LogarithmicAxis(this, ElementKind.VerticalBar);
		// Only the horizontal bar and the top ruler start visible; the vertical bar, left ruler
		// and corner bar are hidden.
		verticalBar.IsVisible(false);
		rulerTop = new LogarithmicAxis(this, ElementKind.RulerTop);
		rulerLeft = new LogarithmicAxis(this, ElementKind.RulerLeft);
		rulerLeft.IsVisible(false);
		cornerBar = new LogarithmicAxis(this, ElementKind.CornerBar);
		cornerBar.IsVisible(false);
		renderer = new CellStyle11(this);
		isPrinting = false;
		isGridVisible = true;
		allowZoom = true;
		toolbar = new LayoutElement(this, this, AreaKind.Toolbar);
		pageList = new SegmentCollection(this);
		overlay = new CellViewport(this, this, AreaKind.Overlay, BrushStyle.Overlay);
		zoomControl = new RotatedTextBox(this, this, AreaKind.ZoomControl, BrushStyle.ZoomControl);
		viewMode = PatternKind2.Standard;
		zoomWidth = 100;
		zoomHeight = 150;
		gapVertical = 150;
		pageSpacing = 100;
		borderSize = 15;
		shadowSize = 20;
		headerBand = new ShapeStyle(this);
		footerBand = new ShapeStyle(this);
		bodyBand = new ShapeStyle(this);
		brushHolder = new BrushPenHolder(this);
		layoutEngine = new ElementCollection4(this);
		isDirty = false;
		isScrollable = true;
		showGuides = true;
		isReadOnly = false;
		statusText = RecordTableEnumerator.b("", 9);
		pages = new EntryCollection4();
		isEnabled = true;
		rendererHost = new FormatContext();
	}

	public int Width()
	{
			// A zero width is reported as 1, so callers such as PageBounds that divide by Width()
			// never divide by zero.
			if (canvasViewport.Width == 0)
				return 1;

			return canvasViewport.Width;
		}

	public void Width(int value)
	{
			// Any value below 1 throws, so the stored width stays positive.
			if (value < 1)
				throw new Exception(RecordTableEnumerator.b("E40A3AA628A096705201972763A229E6BC59", 10));

			canvasViewport.Width = value;
		}

	public int Height()
	{
			// As with Width(), zero is reported as 1 to keep the divisions in PageBounds defined.
			if (canvasViewport.Height == 0)
				return 1;

			return canvasViewport.Height;
		}

	public void Height(int value)
	{
			if (value < 1)
				throw new Exception(RecordTableEnumerator.b("F81A045760AAEBFC8739B85D5384EF340390BE65DEFB7D5945A32F359D3E82", 13));

			canvasViewport.Height = value;
		}

	public int OffsetX()
	{ return offsetX; }

	public void OffsetX(int value)
	{ offsetX = value; }

	public int OffsetY
	{
		get { return offsetY; }
		set { offsetY = value; }
	}

	internal LogarithmicAxis HorizontalBar()
	{ return horizontalBar; }

	public CellWriter2 HorizontalBarView()
	{ return horizontalBar; }

	internal LogarithmicAxis VerticalBar()
	{ return verticalBar; }

	public CellWriter2 VerticalBarView()
	{ return verticalBar; }

	internal CellViewport CanvasHost()
	{ return canvasViewport; }

	public ITextLayout CanvasView
	{
		get { return canvasViewport; }
	}

	internal CellStyle11 RendererStyle
	{
		get { return renderer; }
	}

	public ControlBase RendererView()
	{ return renderer; }

	public int ZoomWidth()
	{ return zoomWidth; }

	public void ZoomWidth(int value)
	{
			// Values below 20 or above 2000 are ignored without error, and the old zoom width
			// stays.
			if (value < 20 || value > 2000)
				return;

			zoomWidth = value;
		}

	public int ZoomHeight()
	{ return zoomHeight; }

	public void ZoomHeight(int value)
	{
			// Values outside 0 to 500 are ignored without error, leaving the current value.
			if (value < 0 || value > 500)
				return;

			zoomHeight = value;
		}

	public int GapVertical()
	{ return gapVertical; }

	public void GapVertical(int value)
	{
			if (value < 0 || value > 500)
				return;

			gapVertical = value;
			// An accepted gap is pushed to every series in the page list so they match this value;
			// a rejected value changes neither.
			foreach (ChartSeries2 series in pageList)
			{
				series.GapWidth(value);
			}
		}

	public int BorderSize()
	{ return borderSize; }

	public void BorderSize(int value)
	{ borderSize = value; }

	public int PageSpacing()
	{ return pageSpacing; }

	public void set_BorderWidth(int value)
	{
		pageSpacing = value;
	}

	public bool ShowGuides
	{
		get { return showGuides; }
		set { showGuides = value; }
	}

	public bool IsScrollable
	{
		get { return isScrollable; }
		set { isScrollable = value; }
	}

	internal BrushPenHolder BrushHolder
	{
		get { return brushHolder; }
	}

	public IWorkbookPart GetLegendStyleBase()
	{
		return brushHolder;
	}

	public bool IsPrinting()
	{ return isPrinting; }

	public void IsPrinting(bool value)
	{ isPrinting = value; }

	public bool IsGridVisible()
	{ return isGridVisible; }

	public void IsGridVisible(bool value)
	{ isGridVisible = value; }

	public bool AllowZoom
	{
		get { return allowZoom; }
		set { allowZoom = value; }
	}

	internal LayoutElement ToolbarHost()
	{ return toolbar; }

	public IPropertyHolder ToolbarView
	{
		get { return toolbar; }
	}

	internal SegmentCollection PageListHost()
	{ return pageList; }

	public IRecordCollection PageListView()
	{ return pageList; }

	internal CellViewport OverlayHost()
	{ return overlay; }

	public ITextLayout OverlayView()
	{ return overlay; }

	public bool IsReadOnly()
	{ return isReadOnly; }

	public void IsReadOnly(bool value)
	{ isReadOnly = value; }

	public int ShadowSize()
	{ return shadowSize; }

	public void SetDpi(int value)
	{
		shadowSize = value;
	}

	internal LogarithmicAxis RulerTopHost()
	{ return rulerTop; }

	public CellWriter2 RulerTopView()
	{ return rulerTop; }

	internal LogarithmicAxis RulerLeftHost()
	{ return rulerLeft; }

	public CellWriter2 RulerLeftView
	{
		get { return rulerLeft; }
	}

	internal LogarithmicAxis CornerBarHost()
	{ return cornerBar; }

	public CellWriter2 CornerBarView
	{
		get { return cornerBar; }
	}

	internal RotatedTextBox ZoomControlHost()
	{ return zoomControl; }

	public IDocumentSession ZoomControlView()
	{ return zoomControl; }

	public PatternKind2 ViewModeValue()
	{ return viewMode; }

	public void ViewModeValue(PatternKind2 value)
	{ viewMode = value; }

	internal ShapeStyle HeaderBandHost()
	{ return headerBand; }

	public ISessionHost HeaderBandView
	{
		get { return headerBand; }
	}

	internal ShapeStyle FooterBandHost()
	{ return footerBand; }

	public ISessionHost FooterBandView
	{
		get { return footerBand; }
	}

	internal ShapeStyle BodyBandHost
	{
		get { return bodyBand; }
	}

	public ISessionHost BodyBandView
	{
		get { return bodyBand; }
	}

	public bool IsDirty()
	{ return isDirty; }

	public void IsDirty(bool value)
	{ isDirty = value; }

	public string StatusText
	{
		get { return statusText; }
	}

	public void SetStatusText(string value)
	{
		statusText = value;
	}

	public bool IsEnabled
	{
		get { return isEnabled; }
	}

	public void SetEnabled(bool value)
	{
		isEnabled = value;
	}

	public ICellCollection PageCollection
	{
		get { return pages; }
	}

	public int ActivePage()
	{ return activePage; }

	public void ActivePage(int value)
	{ activePage = value; }

	internal ContextHolder StyleSetHost()
	{ return styleSet; }

	public void SetPalette(Color[] colors)
	{
		styleSet.Context.akiw(colors);
	}

	/// <summary>
	/// Only the first group of view mode values returns true; the second group and any other value
	/// return false. The result makes RenderPreview and RefreshPreview use
	/// LayoutPlanner.RenderElement instead of ArrayConstantReader.PaintLayout.
	/// </summary>
	internal bool CanRenderPage()
	{
		PatternKind2 style = ViewModeValue();
		switch (style)
		{
			case (PatternKind2)3:
			case (PatternKind2)4:
			case (PatternKind2)5:
			case (PatternKind2)9:
			case (PatternKind2)10:
			case (PatternKind2)11:
			case (PatternKind2)17:
			case (PatternKind2)18:
			case (PatternKind2)19:
			case (PatternKind2)20:
			case (PatternKind2)21:
			case (PatternKind2)22:
			case (PatternKind2)23:
			case (PatternKind2)24:
			case (PatternKind2)25:
			case (PatternKind2)26:
			case (PatternKind2)27:
			case (PatternKind2)28:
			case (PatternKind2)29:
			case (PatternKind2)30:
			case (PatternKind2)31:
			case (PatternKind2)32:
			case (PatternKind2)33:
			case (PatternKind2)34:
			case (PatternKind2)43:
			case (PatternKind2)45:
			case (PatternKind2)48:
			case (PatternKind2)50:
			case (PatternKind2)51:
			case (PatternKind2)52:
			case (PatternKind2)53:
			case (PatternKind2)54:
			case (PatternKind2)55:
			case (PatternKind2)56:
			case (PatternKind2)69:
			case (PatternKind2)70:
			case (PatternKind2)71:
			case (PatternKind2)72:
				return true;

			case (PatternKind2)6:
			case (PatternKind2)7:
			case (PatternKind2)8:
			case (PatternKind2)12:
			case (PatternKind2)13:
			case (PatternKind2)14:
			case (PatternKind2)15:
			case (PatternKind2)16:
			case (PatternKind2)35:
			case (PatternKind2)36:
			case (PatternKind2)37:
			case (PatternKind2)38:
			case (PatternKind2)39:
			case (PatternKind2)40:
			case (PatternKind2)41:
			case (PatternKind2)42:
			case (PatternKind2)44:
			case (PatternKind2)46:
			case (PatternKind2)47:
			case (PatternKind2)49:
			case (PatternKind2)57:
			case (PatternKind2)58:
			case (PatternKind2)59:
			case (PatternKind2)60:
			case (PatternKind2)61:
			case (PatternKind2)62:
			case (PatternKind2)63:
			case (PatternKind2)64:
			case (PatternKind2)65:
			case (PatternKind2)66:
			case (PatternKind2)67:
			case (PatternKind2)68:
				return false;

			default:
				return false;
		}
	}

	internal ElementCollection4 LayoutEngineHost
	{
		get { return layoutEngine; }
		set { layoutEngine = value; }
	}

	internal Font FontValue()
	{ return canvasViewport.Font(); }

	internal Color ColorValue()
	{ return canvasViewport.Color(); }

	internal int DpiValueHost()
	{ return dpiValue; }

	internal void DpiValueHost(int value)
	{ dpiValue = value; }

	internal int DeviceDpi
	{
		get { return deviceDpi; }
		set { deviceDpi = value; }
	}

	internal int ScreenDpiHost()
	{ return screenDpi; }

	internal void ScreenDpiHost(int value)
	{ screenDpi = value; }

	internal RectangleF ViewBounds
	{
		get { return viewBounds; }
		set { viewBounds = value; }
	}

	internal float ScaleFactor()
	{ return scaleFactor; }

	internal void ScaleFactor(float value)
	{ scaleFactor = value; }

	internal Rectangle PageBounds()
	{
			// Maps the clip rectangle from canvas pixels onto a 4000-unit scale on each axis,
			// rounding half up. With a 480 by 288 canvas, ClipX 120 gives 120*4000/480 = 1000, and
			// ClipHeight 144 gives 144*4000/288 = 2000.
			return new Rectangle((int)(ClipX * 4000f / Width() + 0.5), (int)(ClipY * 4000f / Height() + 0.5),
				(int)(ClipWidth * 4000f / Width() + 0.5), (int)(ClipHeight * 4000f / Height() + 0.5));
		}

	internal void SetClipBounds(int x, int y, int width, int height)
	{
		ClipX = x;
		ClipY = y;
		ClipWidth = width;
		ClipHeight = height;
	}

	public Size PageSize
	{
		get
		{
			// The line style is refreshed before its width is read, so the size reflects the
			// current theme.
			CanvasHost().Line.UpdateThemeColor();
			int snapRectangle = CanvasHost().Line.ComputeWidth();
			// A line thicker than one pixel is added to both dimensions so the border fits around
			// the content: 480 by 288 with a 3 pixel line gives 483 by 291.
			if (snapRectangle > 1)
			{
				return new Size(Width() + snapRectangle, Height() + snapRectangle);
			}

			return new Size(Width(), Height());
		}
	}

	internal Rectangle CenteredBounds()
	{
			CanvasHost().Line.UpdateThemeColor();
			int snapRectangle = CanvasHost().Line.ComputeWidth();
			// Half the line width, by integer division, offsets the content so a thick border is
			// centred on its edge; a 3 pixel line gives an origin of (1, 1).
			int scaleWidth = snapRectangle / 2;
			int originRectangle = scaleWidth;

			return new Rectangle(scaleWidth, originRectangle, Width(), Height());
		}

	internal void AdjustRectBorderLimit(ref RectangleF rect)
	{
		// Moves the rectangle into the canvas without resizing it. The right and bottom checks run
		// after the zero checks, so they decide the final position: X 450 with width 60 on a 480
		// canvas becomes X 420.
		if (rect.X < 0f)
			rect.X = 0f;

		if (rect.Y < 0f)
			rect.Y = 0f;

		if (rect.Right > Width())
			rect.X = Width() - rect.Width;

		if (rect.Bottom > Height())
			rect.Y = Height() - rect.Height;
	}

	public FormatContext RendererHost()
	{ return rendererHost; }

	public void RendererHost(FormatContext value)
	{ rendererHost = value; }

	public void RenderPreview()
	{
		// Line and fill styles are brought up to date before the layout routine reads them.
		CanvasHost().Line.UpdateThemeColor();
		CanvasHost().Fill().ApplyStyleDefaults();
		// The flag is raised only around the layout call, so IsRenderPending is true just while
		// that call runs.
		renderPending = true;
		if (CanRenderPage())
			LayoutPlanner.RenderElement(this);
		else
			ArrayConstantReader.PaintLayout(this);
		renderPending = false;
	}

	internal bool IsRenderPending()
	{ return renderPending; }

	public Canvas Canvas
	{
		get { return canvas; }
		set { canvas = value; }
	}

	public void RefreshPreview()
	{
		// The background and frame are painted first so the layout draws over them, then the
		// layout engine elements, then the child previews on top.
		PrepareFastExport();
		if (CanRenderPage())
			LayoutPlanner.RenderElement(this);
		else
			ArrayConstantReader.PaintLayout(this);

		// Canvas must already be set here, because it goes to every layout engine element and is
		// used again by SavePicture.
		LayoutEngineHost.ApplyToAll(Canvas);
		SavePicture();
	}

	private void PrepareFastExport()
	{
		RectangleF rtImg;
		int snapRectangle;
		Size imgSize;
		Rectangle clipRect;
		float w, h;

		snapRectangle = CanvasHost().Line.ComputeWidth();
		CanvasHost().Line.UpdateThemeColor();
		CanvasHost().Fill().ApplyStyleDefaults();
		imgSize = PageSize;
		clipRect = new Rectangle(0, 0, imgSize.Width, imgSize.Height);

		// With a thick line the frame is inset by half the line width at full size, matching
		// CenteredBounds. Otherwise it shrinks by one pixel so the right and bottom edges of a one
		// pixel outline stay inside the image.
		if (snapRectangle > 1)
		{
			w = Width();
			h = Height();
			rtImg = new RectangleF(snapRectangle / 2f, snapRectangle / 2f, w, h);
		}
		else
		{
			w = Width() - 1;
			h = Height() - 1;
			rtImg = new RectangleF(0f, 0f, w, h);
		}

		// With zoom allowed, the whole image is filled and a square-cornered rectangle is drawn.
		// Otherwise a rounded frame with radius 13 is filled and outlined instead.
		if (AllowZoom)
		{
			CanvasHost().Fill().FillArea(clipRect);
			CanvasHost().Line.DrawRectangle(rtImg);
			return;
		}

		DrawRoundedFrame(rtImg.X, rtImg.Y, rtImg.Width, rtImg.Height, 13f);
	}

	private void DrawRoundedFrame(float x, float y, float width, float height, float r)
	{
		// Builds a closed outline clockwise from the top edge, with a quarter arc of diameter 2r
		// at each corner (start angles 270, 0, 90 and 180 degrees), then fills and strokes that
		// same path.
		GraphicsPath path = new GraphicsPath();
		path.AddLine(x + r, y, x + width - r * 2, y);
		path.AddArc(x + width - r * 2, y, r * 2, r * 2, 270f, 90f);
		path.AddLine(x + width, y + r, x + width, y + height - r * 2);
		path.AddArc(x + width - r * 2, y + height - r * 2, r * 2, r * 2, 0f, 90f);
		path.AddLine(x + width - r * 2, y + height, x + r, y + height);
		path.AddArc(x, y + height - r * 2, r * 2, r * 2, 90f, 90f);
		path.AddLine(x, y + height - r * 2, x, y + r);
		path.AddArc(x, y, r * 2, r * 2, 180f, 90f);
		path.CloseFigure();
		CanvasHost().Fill().FillArea(path);
		CanvasHost().Line.DrawPath(path);
	}

	private void SavePicture()
	{
		// Each child preview is exported to an EMF in memory at its own PageSize, read back as an
		// image and drawn at the child's offset and size.
		for (int im = 0; im < PageCollection.Count; im++)
		{
			PagePreview bg = pages.GetEntry(im);
			using (MemoryStream strEmf = new MemoryStream())
			{
				int dpi = EmfExportFactory.ExportModeFlag;
				Size size = bg.PageSize;
				int width = size.Width;
				Size heightSize = bg.PageSize;
				Canvas emfCanvas = EmfExportFactory.CreateExport(dpi, width, heightSize.Height,
					ImageFormat.Emf, null, strEmf, bg);
				emfCanvas.Prepare();

				// An empty stream means nothing was written, so the child is skipped and
				// Image.FromStream is never given an empty stream.
				if (strEmf.Length == 0L)
					continue;

				// Writing leaves the stream position at its end, so it is rewound before the image
				// is read from it.
				strEmf.Seek(0L, SeekOrigin.Begin);
				using (Image emfImage = Image.FromStream(strEmf))
				{
					Canvas.DrawImage(emfImage, bg.OffsetX(), bg.OffsetY, bg.Width(), bg.Height());
				}
			}
		}
	}

	#region IDisposable Members
	~PagePreview()
	{
		// The finalizer passes false, so it only marks the object disposed and leaves the owned
		// parts alone.
		Dispose(false);
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose(bool isDisposing)
	{
		if (disposed)
			return;

		// Owned parts are released only on an explicit Dispose, and each one is null-checked
		// first.
		if (isDisposing)
		{
			if (zoomControl != null)
				zoomControl.Dispose();

			if (overlay != null)
				overlay.Dispose();

			if (canvasViewport != null)
				canvasViewport.Dispose();

			if (toolbar != null)
				toolbar.Dispose();

			if (renderer != null)
				renderer.Dispose();

			if (headerBand != null)
				headerBand.Dispose();

			if (footerBand != null)
				footerBand.Dispose();

			if (bodyBand != null)
				bodyBand.Dispose();

			if (brushHolder != null)
				brushHolder.Dispose();

			if (horizontalBar != null)
				horizontalBar.Dispose();

			if (verticalBar != null)
				verticalBar.Dispose();

			if (rulerTop != null)
				rulerTop.Dispose();

			if (rulerLeft != null)
				rulerLeft.Dispose();

			if (cornerBar != null)
				cornerBar.Dispose();

			if (pageList != null)
			{
				// Series and child previews are disposed one by one; child previews run this same
				// method, so nested previews are released recursively.
				for (int i = 0; i < pageList.Count; i++)
				{
					ChartSeries2 series = pageList.SegmentAt(i);
					if (series != null)
						series.Dispose();
				}
			}

			if (pages != null)
			{
				for (int i = 0; i < pages.Count; i++)
				{
					PagePreview page = pages.GetEntry(i);
					if (page != null)
						page.Dispose();
				}
			}
		}

		disposed = true;
	}
	#endregion
}
