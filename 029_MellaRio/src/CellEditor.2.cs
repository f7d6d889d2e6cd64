/*
 * Holds the position, size, font and text color of one chart or sheet element, and converts its
 * stored coordinates to and from pixels on the renderer's page. For chart element kinds the stored
 * units run on a 4000-unit grid, scaled by the page size. The constructor creates a BrushFactory
 * and a CanvasSurface that share the renderer and host. UpdateVisibleBounds copies BaseBounds into
 * VisibleBounds, then replaces each axis whose auto flag is off. Refresh recomputes the bounds and
 * then notifies both helpers, while CommitBounds trims the bounds and pushes them into both. The
 * Width, Height, Left, Top and Bounds setters clear the matching auto flags.
 */
using System;
using System.Drawing;

internal partial class CellEditor : CellBase
{
	private PageRenderer2 renderer;

	private BrushFactory editor;

	private CanvasSurface layout;

	private Font font;

	/// <summary>
	/// While true, TextColor ignores the color field and returns the scheme's "Black". SetColor
	/// clears it, and so does the first ResolveFont for any kind other than None.
	/// </summary>
	private bool useDefaultColor = true;

	private Color color;

	/// <summary>
	/// Pixel rectangle rebuilt by UpdateVisibleBounds from BaseBounds on every call. It is a public
	/// struct field, so callers and CommitBounds change it in place.
	/// </summary>
	internal Rectangle VisibleBounds = Rectangle.Empty;

	internal Rectangle BaseBounds = Rectangle.Empty;

	/// <summary>
	/// When true, UpdateVisibleBounds keeps the X taken from BaseBounds. The Left setter and the
	/// Bounds setter clear it.
	/// </summary>
	private bool autoLeft = true;

	private bool autoTop = true;

	private bool autoSize = true;

	private bool canResize = true;

	private int width;

	private int height;

	private int left;

	private int top;

	private bool useVisibleBounds = true;

	private object host;

	private ShapeKind kind;

	/// <summary>
	/// Starts true and is read only for data labels positioned Left, where an unlocked label moves
	/// leftwards by its offset.
	/// </summary>
	private bool locked = true;

	/// <summary>
	/// Reference width, height and scale base for kinds outside the chart set, such as TextBox.
	/// ScaleBase is used as an integer divisor, so fallbackBase must be nonzero before any Scaled
	/// method runs for those kinds.
	/// </summary>
	private int fallbackWidth;

	private int fallbackHeight;

	private int fallbackBase;

	private bool disposed;

	/// <summary>
	/// Every coordinate starts at 0 and every auto flag starts true, so until a setter runs, the
	/// visible bounds simply mirror BaseBounds.
	/// </summary>
	internal CellEditor(PageRenderer2 renderer, object host, ShapeKind kind, BarOrientation orientation)
		: base()
	{
		this.renderer = renderer;
		left = 0;
		top = 0;
		width = 0;
		height = 0;
		editor = new BrushFactory(renderer, host, kind);
		layout = new CanvasSurface(renderer, orientation);
		useDefaultColor = true;
		color = renderer.ColorScheme().pzn().akgm("Black");
		VisibleBounds = Rectangle.Empty;
		BaseBounds = Rectangle.Empty;
		this.host = host;
		this.kind = kind;
	}

	internal PageRenderer2 SheetView()
	{
		return renderer;
	}

	internal object Host()
	{
		return host;
	}

	internal BrushFactory Editor()
	{
		return editor;
	}

	public FillContext Fill()
	{
		return editor;
	}

	internal CanvasSurface Layout()
	{
		return layout;
	}

	public CanvasView LayoutInterface()
	{
		return layout;
	}

	/// <summary>
	/// Creates the font lazily and caches it. Kind None gets Arial 10, AxisTitle copies the cell
	/// font in bold, and ChartTitle also enlarges it by 1.2 (a 10 pt cell font gives 12 pt bold).
	/// On creation for any kind other than None, it also sets an explicit text color, which turns
	/// off the default color.
	/// </summary>
	public Font ResolveFont()
	{
		if (font == null)
		{
			if (kind == ShapeKind.None)
			{
				font = GeometryHelper2.acfm("Arial", 10f, FontStyle.Regular);
				return font;
			}
			Font cellFont = SheetView().CellFont();
			ShapeKind shapeKind = kind;
			if (shapeKind == ShapeKind.AxisTitle)
			{
				FontStyle fontStyle = cellFont.Style;
				fontStyle |= FontStyle.Bold;
				font = GeometryHelper2.acfm(cellFont.Name, cellFont.Size, fontStyle);
			}
			else if (shapeKind == ShapeKind.ChartTitle)
			{
				FontStyle fontStyle2 = cellFont.Style;
				fontStyle2 |= FontStyle.Bold;
				font = GeometryHelper2.acfm(cellFont.Name, cellFont.Size * 1.2f, fontStyle2);
			}
			else
			{
				font = GeometryHelper2.acfm(cellFont.Name, cellFont.Size, cellFont.Style);
			}
			SetColor(SheetView().__n6b51d431df5d7f141cbececc().__n4e07408562bedb8b60ce05c1());
		}
		return font;
	}

	/// <summary>
	/// Replaces the cached font without touching the color chosen when the font was first resolved.
	/// </summary>
	public void SetFont(Font value)
	{
		font = value;
	}

	internal void ApplyFont(Font value)
	{
		font = value;
	}

	public Color TextColor()
	{
		if (useDefaultColor)
		{
			if (SheetView().Scale() > 40)
			{
				return SheetView().ColorScheme().pzn().akgm("Black");
			}
			return SheetView().ColorScheme().pzn().akgm("Black");
		}
		return color;
	}

	public void SetColor(Color value)
	{
		useDefaultColor = false;
		color = value;
	}

	/// <summary>
	/// For a PlotArea or Legend with an explicit size, trims the width so the right edge stays
	/// within 4000 units. For example, Left 3500 and width 800 return 500, because the clamped
	/// Left() is used.
	/// </summary>
	public virtual int Width()
	{
		if ((kind == ShapeKind.PlotArea || kind == ShapeKind.Legend) && !AutoSize())
		{
			if (width + Left() > 4000)
			{
				return 4000 - Left();
			}
		}
		return width;
	}

	public virtual void Width(int value)
	{
		width = value;
		autoSize = false;
	}

	public virtual int Height()
	{
		if ((kind == ShapeKind.PlotArea || kind == ShapeKind.Legend) && !AutoSize())
		{
			if (height + Top() > 4000)
			{
				return 4000 - Top();
			}
		}
		return height;
	}

	public virtual void Height(int value)
	{
		height = value;
		autoSize = false;
	}

	/// <summary>
	/// For PlotArea and Legend, a negative stored value reads as 0, but the field itself keeps the
	/// negative value.
	/// </summary>
	public virtual int Left()
	{
		if (kind == ShapeKind.PlotArea || kind == ShapeKind.Legend)
		{
			if (left < 0)
			{
				return 0;
			}
			return left;
		}
		return left;
	}

	public virtual void Left(int value)
	{
		left = value;
		autoLeft = false;
	}

	public virtual int Top()
	{
		if (kind == ShapeKind.PlotArea || kind == ShapeKind.Legend)
		{
			if (top < 0)
			{
				return 0;
			}
			return top;
		}
		return top;
	}

	public virtual void Top(int value)
	{
		top = value;
		autoTop = false;
	}

	/// <summary>
	/// Returns the raw fields, without the clamping applied by the individual getters.
	/// </summary>
	public virtual Rectangle Bounds()
	{
		return new Rectangle(left, top, width, height);
	}

	public virtual void Bounds(Rectangle value)
	{
		left = value.X;
		top = value.Y;
		width = value.Width;
		height = value.Height;
		autoLeft = false;
		autoTop = false;
		autoSize = false;
	}

	public bool AutoLeft()
	{
		return autoLeft;
	}

	public void AutoLeft(bool value)
	{
		autoLeft = value;
	}

	public bool AutoTop()
	{
		return autoTop;
	}

	public void AutoTop(bool value)
	{
		autoTop = value;
	}

	public bool AutoSize()
	{
		return autoSize;
	}

	public void AutoSize(bool value)
	{
		autoSize = value;
	}

	/// <summary>
	/// Multiplies before dividing so integer division loses less precision. For example, width 2000
	/// on a 600 px page with base 4000 gives 2000*600/4000 = 300 px.
	/// </summary>
	internal Size ScaledSize()
	{
		int scaledWidth = Width() * ReferenceWidth() / ScaleBase();
		int scaledHeight = Height() * ReferenceHeight() / ScaleBase();
		return new Size(scaledWidth, scaledHeight);
	}

	internal int ScaledWidth()
	{
		return Width() * ReferenceWidth() / ScaleBase();
	}

	internal int ScaledHeight()
	{
		return Height() * ReferenceHeight() / ScaleBase();
	}

	internal int ScaledLeft()
	{
		return Left() * ReferenceWidth() / ScaleBase();
	}

	internal int ScaledTop()
	{
		return Top() * ReferenceHeight() / ScaleBase();
	}

	public bool CanResize()
	{
		return canResize;
	}

	public void CanResize(bool value)
	{
		canResize = value;
	}

	/// <summary>
	/// Each axis whose auto flag is off is replaced. Anchored elements treat Left and Top as a
	/// pixel offset from the base position. Other elements except PlotArea take the scaled Left and
	/// Top as an absolute position. Either way the value is clamped to at least 0 and then pulled
	/// back so the far edge does not pass the renderer's limit.
	/// </summary>
	internal void UpdateVisibleBounds()
	{
		VisibleBounds.X = BaseBounds.X;
		VisibleBounds.Y = BaseBounds.Y;
		VisibleBounds.Width = BaseBounds.Width;
		VisibleBounds.Height = BaseBounds.Height;
		TokenKind5 position = TokenKind5.Auto;
		if (kind == ShapeKind.DataLabel)
		{
			if (host is DataSeries2)
			{
				position = ((DataSeries2)host).aeht();
			}
			else
			{
				position = ((DataPoint)host).aouu().fxb().aeht();
			}
		}
		// Anchored covers titles, data labels and display unit labels whose CanResize is off.
		// These are placed relative to BaseBounds instead of absolutely.
		bool anchored = !canResize && (kind == ShapeKind.DataLabel || kind == ShapeKind.DisplayUnitLabel || kind == ShapeKind.ChartTitle || kind == ShapeKind.AxisTitle);
		if (!autoLeft)
		{
			if (anchored)
			{
				int x = VisibleBounds.X;
				if (position == TokenKind5.Left && kind == ShapeKind.DataLabel && !IsLocked())
				{
					x -= ScaledLeft();
				}
				else
				{
					x += ScaledLeft();
				}
				VisibleBounds.X = ((x >= 0) ? x : 0);
				if (VisibleBounds.Right > renderer.__n5feceb66ffc86f38d952786c())
				{
					VisibleBounds.X = renderer.__n5feceb66ffc86f38d952786c() - VisibleBounds.Width;
				}
				// Turning autoSize back on also stops Width() and Height() from trimming, and it
				// keeps the Legend resize below from applying.
				autoSize = true;
			}
			else if (kind != ShapeKind.PlotArea)
			{
				int x2 = ScaledLeft();
				VisibleBounds.X = ((x2 >= 0) ? x2 : 0);
				if (VisibleBounds.Right > renderer.__n5feceb66ffc86f38d952786c())
				{
					VisibleBounds.X = renderer.__n5feceb66ffc86f38d952786c() - VisibleBounds.Width;
				}
			}
		}
		// If the element is taller than ContentHeight, the pull-back can leave Y negative, because
		// no second clamp follows.
		if (!autoTop)
		{
			if (anchored)
			{
				int y = VisibleBounds.Y;
				y += ScaledTop();
				VisibleBounds.Y = ((y >= 0) ? y : 0);
				if (VisibleBounds.Bottom > renderer.ContentHeight())
				{
					VisibleBounds.Y = renderer.ContentHeight() - VisibleBounds.Height;
				}
			}
			else if (kind != ShapeKind.PlotArea)
			{
				int y2 = ScaledTop();
				VisibleBounds.Y = ((y2 >= 0) ? y2 : 0);
				if (VisibleBounds.Bottom > renderer.ContentHeight())
				{
					VisibleBounds.Y = renderer.ContentHeight() - VisibleBounds.Height;
				}
			}
		}
		// Only a Legend takes its visible size from the stored size. Other kinds keep the size
		// from BaseBounds.
		if (!autoSize && kind == ShapeKind.Legend)
		{
			Size size = ScaledSize();
			VisibleBounds.Width = size.Width;
			VisibleBounds.Height = size.Height;
		}
	}

	internal void FallbackWidth(int value)
	{
		fallbackWidth = value;
	}

	internal void FallbackHeight(int value)
	{
		fallbackHeight = value;
	}

	internal void FallbackBase(int value)
	{
		fallbackBase = value;
	}

	/// <summary>
	/// Chart element kinds scale against the page width. Every other kind, including
	/// DisplayUnitLabel, uses fallbackWidth.
	/// </summary>
	private int ReferenceWidth()
	{
		ShapeKind shapeKind = kind;
		switch (shapeKind)
		{
		case ShapeKind.PlotArea:
		case ShapeKind.ChartTitle:
		case ShapeKind.AxisTitle:
		case ShapeKind.Legend:
		case ShapeKind.DataLabel:
		case ShapeKind.ChartArea:
		{
			Rectangle pageBounds = renderer.PageBounds();
			return pageBounds.Width;
		}
		default:
			if (shapeKind == ShapeKind.TextBox)
			{
				return fallbackWidth;
			}
			break;
		}
		return fallbackWidth;
	}

	private int ReferenceHeight()
	{
		ShapeKind shapeKind = kind;
		switch (shapeKind)
		{
		case ShapeKind.PlotArea:
		case ShapeKind.ChartTitle:
		case ShapeKind.AxisTitle:
		case ShapeKind.Legend:
		case ShapeKind.DataLabel:
		case ShapeKind.ChartArea:
		{
			Rectangle pageBounds = renderer.PageBounds();
			return pageBounds.Height;
		}
		default:
			if (shapeKind == ShapeKind.TextBox)
			{
				return fallbackHeight;
			}
			break;
		}
		return fallbackHeight;
	}

	/// <summary>
	/// DisplayUnitLabel uses the 4000 base here but the fallback reference in ReferenceWidth and
	/// ReferenceHeight, so its scaled values depend on both.
	/// </summary>
	private int ScaleBase()
	{
		ShapeKind shapeKind = kind;
		switch (shapeKind)
		{
		case ShapeKind.PlotArea:
		case ShapeKind.ChartTitle:
		case ShapeKind.AxisTitle:
		case ShapeKind.Legend:
		case ShapeKind.DataLabel:
		case ShapeKind.ChartArea:
		case ShapeKind.DisplayUnitLabel:
			return 4000;
		default:
			if (shapeKind == ShapeKind.TextBox || shapeKind == ShapeKind.Picture || shapeKind == ShapeKind.Comment)
			{
				return fallbackBase;
			}
			break;
		}
		return fallbackBase;
	}

	/// <summary>
	/// Bounds are recomputed first, so the BrushFactory and CanvasSurface updates that follow see
	/// the current VisibleBounds.
	/// </summary>
	internal void Refresh()
	{
		UpdateVisibleBounds();
		editor.aijs();
		layout.aeiy();
	}

	/// <summary>
	/// Converts pixel bounds back into stored units, the inverse of the Scaled methods. For
	/// example, X 150 px on a 600 px page with base 4000 gives 1000. When visible bounds are
	/// disabled for any kind except PlotArea, it returns the raw stored Bounds instead.
	/// </summary>
	internal Rectangle GetDisplayBounds()
	{
		if (!UseVisibleBounds() && kind != ShapeKind.PlotArea)
		{
			return Bounds();
		}
		UpdateVisibleBounds();
		Rectangle result = new Rectangle(VisibleBounds.X, VisibleBounds.Y, VisibleBounds.Width, VisibleBounds.Height);
		TokenKind5 position = TokenKind5.Auto;
		if (kind == ShapeKind.DataLabel)
		{
			if (host is DataSeries2)
			{
				position = ((DataSeries2)host).aeht();
			}
			else
			{
				position = ((DataPoint)host).aouu().fxb().aeht();
			}
		}
		if (kind == ShapeKind.DataLabel && position == TokenKind5.Left)
		{
			result.X = GeometryHelper2.acfp((double)ScaleBase() * (double)result.Y / (double)ReferenceHeight());
			result.Y = GeometryHelper2.acfp((double)ScaleBase() * (double)result.X / (double)ReferenceWidth());
		}
		else
		{
			result.X = GeometryHelper2.acfp((double)ScaleBase() * (double)result.X / (double)ReferenceWidth());
			result.Y = GeometryHelper2.acfp((double)ScaleBase() * (double)result.Y / (double)ReferenceHeight());
		}
		result.Width = GeometryHelper2.acfp((double)ScaleBase() * (double)result.Width / (double)ReferenceWidth());
		result.Height = GeometryHelper2.acfp((double)ScaleBase() * (double)result.Height / (double)ReferenceHeight());
		return result;
	}

	/// <summary>
	/// Same pixel-to-unit conversion as GetDisplayBounds, but applied to BaseBounds as they are,
	/// without recomputing anything.
	/// </summary>
	internal Rectangle GetBaseBounds()
	{
		Rectangle result = new Rectangle(BaseBounds.X, BaseBounds.Y, BaseBounds.Width, BaseBounds.Height);
		result.X = GeometryHelper2.acfp((double)ScaleBase() * (double)result.X / (double)ReferenceWidth());
		result.Y = GeometryHelper2.acfp((double)ScaleBase() * (double)result.Y / (double)ReferenceHeight());
		result.Width = GeometryHelper2.acfp((double)ScaleBase() * (double)result.Width / (double)ReferenceWidth());
		result.Height = GeometryHelper2.acfp((double)ScaleBase() * (double)result.Height / (double)ReferenceHeight());
		return result;
	}

	public bool UseVisibleBounds()
	{
		return useVisibleBounds;
	}

	public void UseVisibleBounds(bool value)
	{
		useVisibleBounds = value;
	}

	internal float GetFontScale()
	{
		return GeometryHelper2.acfn(SheetView().__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(ResolveFont()));
	}

	/// <summary>
	/// Has the side effect of recomputing VisibleBounds. It reports empty when either dimension is
	/// zero or negative.
	/// </summary>
	internal bool IsEmpty()
	{
		UpdateVisibleBounds();
		if (VisibleBounds.Width > 0 && VisibleBounds.Height > 0)
		{
			return false;
		}
		return true;
	}

	internal ShapeKind ObjectKind()
	{
		return kind;
	}

	internal bool IsLocked()
	{
		return locked;
	}

	internal void Locked(bool value)
	{
		locked = value;
	}

	/// <summary>
	/// Skips empty bounds, then trims the width so the right edge ends 2 px inside the renderer's
	/// limit. For example, limit 500, X 400 and width 120 give 520, which is at least 498, so the
	/// width drops by 22 to 98. The result is passed to both helpers.
	/// </summary>
	internal void CommitBounds()
	{
		if (IsEmpty())
		{
			return;
		}
		if (VisibleBounds.X + VisibleBounds.Width >= renderer.__n5feceb66ffc86f38d952786c() - 2)
		{
			VisibleBounds.Width -= VisibleBounds.X + VisibleBounds.Width - renderer.__n5feceb66ffc86f38d952786c() + 2;
		}
		Editor().__n5feceb66ffc86f38d952786c(VisibleBounds);
		Layout().aeiu(VisibleBounds);
	}

	/// <summary>
	/// Passes false so the finalizer does not touch managed objects, which may already have been
	/// finalized.
	/// </summary>
	~CellEditor()
	{
		ReleaseResources(false);
	}

	public void Dispose()
	{
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The disposed flag turns repeated calls into no-ops. The font and the BrushFactory are
	/// released only on an explicit Dispose.
	/// </summary>
	protected virtual void ReleaseResources(bool disposing)
	{
		if (!disposed)
		{
			if (disposing)
			{
				if (font != null)
				{
					font.Dispose();
				}
				if (editor != null)
				{
					editor.Dispose();
				}
			}
			disposed = true;
		}
	}
}
