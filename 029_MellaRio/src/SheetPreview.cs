/*
 * Hosts a worksheet preview surface that owns its layout views, axis bars, style sets, selection,
 * rows and nested page previews, and hands them out through getters and range-checked setters.
 * Rendering runs through Repaint or Redraw: each refreshes the sheet view's frame and canvas, then
 * picks one of two render engines by testing the view mode against a fixed list of codes. Redraw
 * also sets a rectangular or rounded clip first, and afterwards draws the shape collection and
 * composites every nested page, rendered to an in-memory EMF, onto the assigned Renderer. Width
 * and Height report 1 in place of zero, which keeps the scaling maths that divides by them away
 * from zero. Disposal releases the owned parts and nested pages once.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

internal class SheetPreview : ElementBase
{
	/// <summary>
	/// Target canvas for Redraw's shape drawing and for the page images composited in DrawPages; it
	/// is assigned only through Renderer(Canvas).
	/// </summary>
	private Canvas _renderer;
	private AxisRange _rowHeaderBar;
	private AxisRange _columnHeaderBar;
	private AxisRange _horizontalScroll;
	private AxisRange _verticalScroll;
	private RotatedLabel _cellFormats;
	private TokenKind _viewMode;
	private RowCollection _rows;
	private LayoutState _sheetView;
	private LayoutState _overlayView;
	private SelectionModel _selection;
	private bool _isReady;
	private bool _allowEdit;
	private bool _showGrid;
	private SpriteLayout _frozenPanes;
	private AxisRange _cornerBar;
	private int _contentWidth;
	private int _headerWidth;
	private int _frozenRow;
	private int _gridSpacing;
	private int _scrollStep;
	private int _rowSpacing;
	private BoundsInfo _headerStyles;
	private BoundsInfo _borderStyles;
	private BoundsInfo _pageStyles;
	private ScrollHost _scrollView;
	private bool _showHeaders;
	private bool _isEnabled;
	private bool _autoFit;
	private bool _readOnly;
	private string _caption;
	private PageList _pages;
	private bool _showPreview;
	private int _pageIndex;
	private SheetSettings _settings;
	private int _marginLeft;
	private int _marginTop;
	private LocaleFormatter _printSetup;
	private ShapeCollection _renderSettings;
	private int _offsetX;
	private int _offsetY;
	private int _scaleFactor;
	private RectangleF _visibleBounds;
	private float _dpiScale;
	internal bool isDirty;
	internal AxisRange activeScroll;
	internal double scaleX;
	internal double scaleY;
	/// <summary>
	/// Written together by SetBounds and read by ScaledBounds, which rescales them against the
	/// sheet size.
	/// </summary>
	internal int boundsLeft;
	internal int boundsTop;
	internal int boundsWidth;
	internal int boundsHeight;
	internal bool isRendering;
	/// <summary>
	/// Set to true only while Repaint runs a render engine, and read through IsBusy.
	/// </summary>
	private bool _busy;
	private bool _disposed;

	public SheetPreview(System.Drawing.Font worksheetFont, Color backgroundColor)
	{
		Initialize(worksheetFont, backgroundColor);
	}

	public SheetPreview()
	{
		// Color.Empty makes Initialize skip SetForeColor, but the null font is still passed to
		// SetFont.
		Initialize(null, Color.Empty);
	}

	/// <summary>
	/// The sheet view is built first and sized 480 by 288 before ResetStyle, and the font and
	/// optional color are applied after ResetStyle.
	/// </summary>
	private void Initialize(System.Drawing.Font worksheetFont, Color backgroundColor)
	{
		_pageIndex = 2;
		_settings = new SheetSettings();
		_sheetView = new LayoutState(this, this, LayoutOptions.SheetView, ColorKind2.SheetView);
		_sheetView.Width = 480;
		_sheetView.Height = 288;
		_sheetView.ResetStyle();
		_sheetView.SetFont(worksheetFont);
		if (!backgroundColor.IsEmpty)
		{
			_sheetView.SetForeColor(backgroundColor);
		}

		_rowHeaderBar = new AxisRange(this, ArrangeMode.RowHeader);
		_columnHeaderBar = new AxisRange(this, ArrangeMode.ColumnHeader);
		// The column header, vertical scroll and corner bars start hidden, while the row header
		// and horizontal scroll keep their default visibility.
		_columnHeaderBar.Visible = false;
		_horizontalScroll = new AxisRange(this, ArrangeMode.HorizontalScroll);
		_verticalScroll = new AxisRange(this, ArrangeMode.VerticalScroll);
		_verticalScroll.Visible = false;
		_cornerBar = new AxisRange(this, ArrangeMode.Corner);
		_cornerBar.Visible = false;
		_selection = new SelectionModel(this);
		_isReady = false;
		_allowEdit = true;
		_showGrid = true;
		_frozenPanes = new SpriteLayout(this, this, LayoutOptions.FrozenPanes);
		_rows = new RowCollection(this);
		_overlayView = new LayoutState(this, this, LayoutOptions.Overlay, ColorKind2.Overlay);
		_cellFormats = new RotatedLabel(this, this, LayoutOptions.CellFormats, ColorKind2.CellFormats);
		// Code 14 is not in IsInteractiveMode's list, so a fresh preview renders through
		// LayoutEngine until the view mode is changed.
		_viewMode = (TokenKind)14;
		// These defaults sit inside the ranges their setters accept: 100 is within 20..2000, and
		// 150 is within 0..500.
		_contentWidth = 100;
		_headerWidth = 150;
		_frozenRow = 150;
		_rowSpacing = 100;
		_gridSpacing = 15;
		_scrollStep = 20;
		_headerStyles = new BoundsInfo(this);
		_borderStyles = new BoundsInfo(this);
		_pageStyles = new BoundsInfo(this);
		_scrollView = new ScrollHost(this);
		_renderSettings = new ShapeCollection(this);
		_showHeaders = false;
		_isEnabled = true;
		_autoFit = true;
		_readOnly = false;
		_caption = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 17);
		_pages = new PageList();
		_showPreview = true;
		_printSetup = new LocaleFormatter();
	}

	/// <summary>
	/// A zero sheet width reads as 1, so ScaledBounds and ClampToSheet never divide by or compare
	/// against zero; any other stored value is returned unchanged.
	/// </summary>
	public int Width()
	{
			if (_sheetView.Width == 0)
			{
				return 1;
			}
			return _sheetView.Width;
		}

	/// <summary>
	/// Values below 1 throw here. ContentWidth, HeaderWidth and FrozenRow instead ignore
	/// out-of-range values without any error.
	/// </summary>
	public void Width(int value)
	{
			if (value < 1)
			{
				throw new Exception(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 12));
			}
			_sheetView.Width = value;
		}

	public int Height()
	{
			if (_sheetView.Height == 0)
			{
				return 1;
			}
			return _sheetView.Height;
		}

	public void Height(int value)
	{
			if (value < 1)
			{
				throw new Exception(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 16));
			}
			_sheetView.Height = value;
		}

	public int MarginLeft
	{
		get { return _marginLeft; }
		set { _marginLeft = value; }
	}

	public int MarginTop
	{
		get { return _marginTop; }
		set { _marginTop = value; }
	}

	internal AxisRange GetRowHeaderBar()
	{
		return _rowHeaderBar;
	}

	public IScrollBar RowHeaderBar()
	{ return _rowHeaderBar; }

	internal AxisRange GetColumnHeaderBar()
	{
		return _columnHeaderBar;
	}

	public IScrollBar ColumnHeaderBar()
	{ return _columnHeaderBar; }

	internal LayoutState GetSheetView()
	{
		return _sheetView;
	}

	public IRenderHost SheetView
	{
		get { return _sheetView; }
	}

	internal SelectionModel GetSelection()
	{
		return _selection;
	}

	public ISelection Selection()
	{ return _selection; }

	public int ContentWidth()
	{ return _contentWidth; }

	/// <summary>
	/// Values outside 20..2000 are dropped and the old value stays; for example, 10 leaves the
	/// default 100 in place.
	/// </summary>
	public void ContentWidth(int value)
	{
			if (value < 20 || value > 2000)
			{
				return;
			}
			_contentWidth = value;
		}

	public int HeaderWidth()
	{ return _headerWidth; }

	public void HeaderWidth(int value)
	{
			if (value < 0 || value > 500)
			{
				return;
			}
			_headerWidth = value;
		}

	public int FrozenRow()
	{ return _frozenRow; }

	/// <summary>
	/// Accepts 0..500. An accepted value is also copied to every DataPoint currently in the row
	/// collection, while rows added later are not updated here.
	/// </summary>
	public void FrozenRow(int value)
	{
			if (value < 0 || value > 500)
			{
				return;
			}
			_frozenRow = value;
			foreach (DataPoint point in _rows)
			{
				point.FrozenRow = value;
			}
		}

	public int GridSpacing()
	{ return _gridSpacing; }

	/// <summary>
	/// Neither this setter nor RowSpacing, ScrollStep and the boolean setters below check the range
	/// of the value.
	/// </summary>
	public void GridSpacing(int value)
	{ _gridSpacing = value; }

	public int RowSpacing()
	{ return _rowSpacing; }

	public void RowSpacing(int value)
	{ _rowSpacing = value; }

	public bool AutoFit()
	{ return _autoFit; }

	public void AutoFit(bool value)
	{ _autoFit = value; }

	public bool IsEnabled
	{
		get { return _isEnabled; }
		set { _isEnabled = value; }
	}

	internal ScrollHost GetScrollView()
	{
		return _scrollView;
	}

	public IScrollView ScrollView
	{
		get { return _scrollView; }
	}

	public bool IsReady()
	{ return _isReady; }

	public void IsReady(bool value)
	{ _isReady = value; }

	public bool AllowEdit()
	{ return _allowEdit; }

	public void AllowEdit(bool value)
	{ _allowEdit = value; }

	public bool ShowGrid
	{
		get { return _showGrid; }
		set { _showGrid = value; }
	}

	internal SpriteLayout GetFrozenPanes()
	{
		return _frozenPanes;
	}

	public IFrozenPanes FrozenPanes
	{
		get { return _frozenPanes; }
	}

	internal RowCollection GetRowCollection()
	{
		return _rows;
	}

	public IRowList RowCollection()
	{ return _rows; }

	internal LayoutState GetOverlayView()
	{
		return _overlayView;
	}

	public IRenderHost OverlayView()
	{ return _overlayView; }

	public bool ReadOnly()
	{ return _readOnly; }

	public void ReadOnly(bool value)
	{ _readOnly = value; }

	public int ScrollStep()
	{ return _scrollStep; }

	public void ScrollStep(int value)
	{ _scrollStep = value; }

	internal AxisRange GetHorizontalScroll()
	{
		return _horizontalScroll;
	}

	public IScrollBar HorizontalScroll
	{
		get { return _horizontalScroll; }
	}

	internal AxisRange GetVerticalScroll()
	{
		return _verticalScroll;
	}

	public IScrollBar VerticalScroll
	{
		get { return _verticalScroll; }
	}

	internal AxisRange GetCornerBar()
	{
		return _cornerBar;
	}

	public IScrollBar CornerBar
	{
		get { return _cornerBar; }
	}

	internal RotatedLabel GetCellFormats()
	{
		return _cellFormats;
	}

	public DisposableBase CellFormats
	{
		get { return _cellFormats; }
	}

	public TokenKind ViewMode()
	{ return _viewMode; }

	public void ViewMode(TokenKind value)
	{ _viewMode = value; }

	internal BoundsInfo GetHeaderStyles()
	{
		return _headerStyles;
	}

	public IStyleSet HeaderStyles
	{
		get { return _headerStyles; }
	}

	internal BoundsInfo GetBorderStyles()
	{
		return _borderStyles;
	}

	public IStyleSet BorderStyles
	{
		get { return _borderStyles; }
	}

	internal BoundsInfo GetPageStyles()
	{
		return _pageStyles;
	}

	public IStyleSet PageStyles
	{
		get { return _pageStyles; }
	}

	public bool ShowHeaders()
	{ return _showHeaders; }

	public void ShowHeaders(bool value)
	{ _showHeaders = value; }

	public string Caption
	{
		get { return _caption; }
		set { _caption = value; }
	}

	public bool ShowPreview
	{
		get { return _showPreview; }
		set { _showPreview = value; }
	}

	public IPageList PageItems
	{
		get { return _pages; }
	}

	public int PageIndex()
	{ return _pageIndex; }

	public void PageIndex(int value)
	{ _pageIndex = value; }

	internal SheetSettings GetSheetSettings()
	{
		return _settings;
	}

	/// <summary>
	/// Forwards the colors to the palette held by the sheet settings.
	/// </summary>
	public void SetPalette(Color[] colors)
	{
		_settings.GetPalette().SetColors(colors);
	}

	/// <summary>
	/// Decides which engine Repaint and Redraw use: a listed view-mode code sends rendering to
	/// LabelLayout, and any other code goes to LayoutEngine.
	/// </summary>
	internal bool IsInteractiveMode()
	{
		switch ((int)this.ViewMode)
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

	internal ShapeCollection GetRenderSettings()
	{
		return _renderSettings;
	}

	internal ShapeCollection RenderSettings
	{
		get { return _renderSettings; }
		set { _renderSettings = value; }
	}

	internal System.Drawing.Font Font
	{
		get { return _sheetView.GetFont(); }
	}

	internal Color ForeColor
	{
		get { return _sheetView.GetForeColor(); }
	}

	internal int OffsetX()
	{ return _offsetX; }

	internal void OffsetX(int value)
	{ _offsetX = value; }

	internal int OffsetY()
	{ return _offsetY; }

	internal void OffsetY(int value)
	{ _offsetY = value; }

	internal int ScaleFactor()
	{ return _scaleFactor; }

	internal void ScaleFactor(int value)
	{ _scaleFactor = value; }

	internal RectangleF VisibleBounds()
	{ return _visibleBounds; }

	internal void VisibleBounds(RectangleF value)
	{ _visibleBounds = value; }

	internal float DpiScale
	{
		get { return _dpiScale; }
		set { _dpiScale = value; }
	}

	/// <summary>
	/// Maps the stored bounds onto a 0..4000 scale of the sheet's width and height, adding 0.5
	/// before truncating. For example, at width 480, boundsLeft 120 gives 120*4000/480 = 1000, and
	/// 1000.5 truncates to 1000.
	/// </summary>
	internal Rectangle ScaledBounds
	{
		get
		{
			return new Rectangle(
				(int)(this.boundsLeft * 4000f / Width() + 0.5),
				(int)(this.boundsTop * 4000f / Height() + 0.5),
				(int)(this.boundsWidth * 4000f / Width() + 0.5),
				(int)(this.boundsHeight * 4000f / Height() + 0.5));
		}
	}

	internal void SetBounds(int left, int top, int width, int height)
	{
		this.boundsLeft = left;
		this.boundsTop = top;
		this.boundsWidth = width;
		this.boundsHeight = height;
	}

	/// <summary>
	/// After the frame is refreshed, a border of 0 or 1 adds nothing, while a wider border is added
	/// once to each side length; for example, 480x288 with border 4 gives 484x292.
	/// </summary>
	public Size ContentSize
	{
		get
		{
			GetSheetView().GetFrame().Update();
			int border = GetSheetView().GetFrame().BorderWidth;
			if (border <= 1)
			{
				return new Size(Width(), Height());
			}
			return new Size(Width() + border, Height() + border);
		}
	}

	/// <summary>
	/// Insets the origin by half the border using integer division, so a border of 3 gives an
	/// offset of 1, and keeps the sheet's width and height.
	/// </summary>
	internal Rectangle ContentRectangle()
	{
			GetSheetView().GetFrame().Update();
			int border = GetSheetView().GetFrame().BorderWidth;
			int offset = border / 2;
			return new Rectangle(offset, offset, Width(), Height());
		}

	/// <summary>
	/// Moves the rectangle but never resizes it. Negative coordinates go to 0, and a rectangle past
	/// the right or bottom edge is shifted back so its far edge lands on that edge; for example,
	/// width 480 with X 450 and Width 60 gives X 420.
	/// </summary>
	internal void ClampToSheet(ref RectangleF bounds)
	{
		if (bounds.X < 0f)
		{
			bounds.X = 0f;
		}
		if (bounds.Y < 0f)
		{
			bounds.Y = 0f;
		}
		if (bounds.Right > Width())
		{
			bounds.X = Width() - bounds.Width;
		}
		if (bounds.Bottom > Height())
		{
			bounds.Y = Height() - bounds.Height;
		}
	}

	public LocaleFormatter PrintSetup()
	{ return _printSetup; }

	public void PrintSetup(LocaleFormatter value)
	{ _printSetup = value; }

	/// <summary>
	/// Refreshes the frame and canvas and renders through the engine chosen by IsInteractiveMode.
	/// No clip or page composition is done here, unlike Redraw.
	/// </summary>
	public void Repaint()
	{
		GetSheetView().GetFrame().Update();
		GetSheetView().GetCanvas().Reset();
		_busy = true;
		if (IsInteractiveMode())
		{
			LabelLayout.RenderChart(this);
		}
		else
		{
			LayoutEngine.RenderChart(this);
		}
		_busy = false;
	}

	internal bool IsBusy
	{
		get { return _busy; }
	}

	public Canvas Renderer()
	{ return _renderer; }

	public void Renderer(Canvas value)
	{ _renderer = value; }

	/// <summary>
	/// Runs the same engine choice as Repaint, but with PrepareFrame's clip applied first. It then
	/// draws the shape collection and the nested pages, so a Canvas should be assigned through
	/// Renderer(Canvas) beforehand.
	/// </summary>
	public void Redraw()
	{
		PrepareFrame();
		if (IsInteractiveMode())
		{
			LabelLayout.RenderChart(this);
		}
		else
		{
			LayoutEngine.RenderChart(this);
		}
		GetRenderSettings().DrawAll(Renderer);
		DrawPages();
	}

	/// <summary>
	/// With a border wider than 1, the frame is inset by half the border at full sheet size.
	/// Otherwise it starts at the origin one pixel smaller, for example 479x287 for the default
	/// 480x288.
	/// </summary>
	private void PrepareFrame()
	{
		int border = GetSheetView().GetFrame().BorderWidth;
		GetSheetView().GetFrame().Update();
		GetSheetView().GetCanvas().Reset();
		Size size = ContentSize;
		Rectangle region = new Rectangle(0, 0, size.Width, size.Height);
		RectangleF frame;
		if (border > 1)
		{
			frame = new RectangleF(border / 2f, border / 2f, Width(), Height());
		}
		else
		{
			frame = new RectangleF(0f, 0f, Width() - 1, Height() - 1);
		}

		// With the grid off, the rounded path of radius 13 replaces both the rectangular region
		// and the frame clip, so the early return skips the rectangle setup.
		if (!ShowGrid)
		{
			DrawRoundedFrame(frame.X, frame.Y, frame.Width, frame.Height, 13f);
			return;
		}
		GetSheetView().GetCanvas().SetRegion(region);
		GetSheetView().GetFrame().SetClip(frame);
	}

	/// <summary>
	/// Traces the outline clockwise from the top-left corner, joining the straight edges with
	/// quarter arcs of diameter 2*radius that start at 270, 0, 90 and 180 degrees. The same closed
	/// path then becomes both the canvas region and the frame clip.
	/// </summary>
	private void DrawRoundedFrame(float x, float y, float width, float height, float radius)
	{
		GraphicsPath path = new GraphicsPath();
		path.AddLine(x + radius, y, x + width - radius * 2f, y);
		path.AddArc(x + width - radius * 2f, y, radius * 2f, radius * 2f, 270f, 90f);
		path.AddLine(x + width, y + radius, x + width, y + height - radius * 2f);
		path.AddArc(x + width - radius * 2f, y + height - radius * 2f, radius * 2f, radius * 2f, 0f, 90f);
		path.AddLine(x + width - radius * 2f, y + height, x + radius, y + height);
		path.AddArc(x, y + height - radius * 2f, radius * 2f, radius * 2f, 90f, 90f);
		path.AddLine(x, y + height - radius * 2f, x, y + radius);
		path.AddArc(x, y, radius * 2f, radius * 2f, 180f, 90f);
		path.CloseFigure();
		GetSheetView().GetCanvas().SetRegion(path);
		GetSheetView().GetFrame().SetClip(path);
	}

	/// <summary>
	/// Each nested page renders itself into an in-memory EMF at its own content size. The result is
	/// drawn onto this preview's Renderer at that page's margin position and its Width and Height,
	/// and a page that writes an empty stream is skipped.
	/// </summary>
	private void DrawPages()
	{
		for (int i = 0; i < PageItems.Count; i++)
		{
			SheetPreview page = _pages.GetItem(i);
			using (MemoryStream stream = new MemoryStream())
			{
				int resolution = EmfRenderer.Resolution;
				Size size = page.ContentSize;
				Canvas context = EmfRenderer.CreateContext(resolution, size.Width, size.Height, ImageFormat.Emf, (MellaRio.Core.Converter.Exporting.EMF.ConverterSetting)null, stream, page);
				// The context is closed before the stream is checked, rewound and read.
				context.Close();
				if (stream.Length == 0L)
				{
					continue;
				}
				stream.Seek(0L, SeekOrigin.Begin);
				// The image is disposed inside the using block, because an Image created by
				// FromStream needs its stream open for as long as the image is used.
				Image image = Image.FromStream(stream);
				try
				{
					Renderer().DrawImage(image, page.MarginLeft, page.MarginTop, page.Width(), page.Height());
				}
				finally
				{
					if (image != null)
					{
						image.Dispose();
					}
				}
			}
		}
	}

	/// <summary>
	/// Passes false, so the finalizer only marks the object disposed and touches none of the owned
	/// objects.
	/// </summary>
	~SheetPreview()
	{
		Dispose(false);
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The _disposed flag turns repeat calls into no-ops. With disposing true, each owned component
	/// is disposed behind a null check, then each non-null row DataPoint, then each nested page
	/// preview, which runs this same method on its own parts.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (_disposed)
		{
			return;
		}
		if (disposing)
		{
			if (_cellFormats != null)
			{
				_cellFormats.Dispose();
			}
			if (_overlayView != null)
			{
				_overlayView.Dispose();
			}
			if (_sheetView != null)
			{
				_sheetView.Dispose();
			}
			if (_frozenPanes != null)
			{
				_frozenPanes.Dispose();
			}
			if (_selection != null)
			{
				_selection.Dispose();
			}
			if (_headerStyles != null)
			{
				_headerStyles.Dispose();
			}
			if (_borderStyles != null)
			{
				_borderStyles.Dispose();
			}
			if (_pageStyles != null)
			{
				_pageStyles.Dispose();
			}
			if (_scrollView != null)
			{
				_scrollView.Dispose();
			}
			if (_rowHeaderBar != null)
			{
				_rowHeaderBar.Dispose();
			}
			if (_columnHeaderBar != null)
			{
				_columnHeaderBar.Dispose();
			}
			if (_horizontalScroll != null)
			{
				_horizontalScroll.Dispose();
			}
			if (_verticalScroll != null)
			{
				_verticalScroll.Dispose();
			}
			if (_cornerBar != null)
			{
				_cornerBar.Dispose();
			}
			if (_rows != null)
			{
				for (int i = 0; i < _rows.Count; i++)
				{
					DataPoint point = _rows.GetItem(i);
					if (point != null)
					{
						point.Dispose();
					}
				}
			}
			if (_pages != null)
			{
				for (int i = 0; i < _pages.Count; i++)
				{
					SheetPreview page = _pages.GetItem(i);
					if (page != null)
					{
						page.Dispose();
					}
				}
			}
		}
		_disposed = true;
	}
}
