/*
 * Holds the position, size, font and fill of one chart element, keeping coordinates in layout
 * units and converting them to pixel rectangles on demand. The LayoutOptions value picks the unit
 * scale and the pixel extent. Chart area, plot area and legend use 4000 units against the sheet
 * extent less two margins. Axis titles, data labels, chart titles and display units use 1000 units
 * against the values given to SetAvailableWidth and SetAvailableHeight, unless UsePageSize is set.
 * UpdateBounds rebuilds the pixel bounds from originalBounds, offsetting only coordinates whose
 * auto flag a setter has cleared. GetScaledBounds and IsEmpty call it first, and GetScaledBounds
 * and GetScaledOriginalBounds map pixel rectangles back to layout units.
 */
using System;
using System.Drawing;

internal partial class PageRenderer : IRenderHost
{
	/// <summary>
	/// Supplies the horizontal and vertical extents used for clamping and scaling, and the default
	/// font and colour; it is also passed to the text frame and fill.
	/// </summary>
	private PlotContext sheet;

	private FillSpec textFrame;

	private ByteStream fill;

	private Font font;

	private Color fontColor;

	private int width;

	private int height;

	private int left;

	private int top;

	/// <summary>
	/// Pixel rectangle rebuilt from originalBounds by every UpdateBounds call, so values written
	/// here directly are overwritten on the next call.
	/// </summary>
	internal Rectangle bounds = Rectangle.Empty;

	/// <summary>
	/// Base pixel rectangle that UpdateBounds starts from; it is assigned from outside this class.
	/// </summary>
	internal Rectangle originalBounds = Rectangle.Empty;

	/// <summary>
	/// While true, UpdateBounds leaves bounds.X at originalBounds.X; the Left and Bounds setters
	/// clear it.
	/// </summary>
	private bool leftAuto = true;

	private bool topAuto = true;

	private bool sizeAuto = true;

	private object source;

	private LayoutOptions layout;

	private bool visible = true;

	/// <summary>
	/// Pixel extents used only when the layout is not ChartArea, PlotArea or Legend and UsePageSize
	/// is false; they stay 0 until set.
	/// </summary>
	private int availableWidth;

	private int availableHeight;

	/// <summary>
	/// Read only by GetUnitScale for layouts outside its named cases.
	/// </summary>
	private int unitScale;

	private bool usePageSize;

	private bool disposed;

	internal PageRenderer(PlotContext sheet, object source, LayoutOptions layout)
	{
		this.sheet = sheet;
		left = 0;
		top = 0;
		width = 0;
		height = 0;
		textFrame = new FillSpec(sheet);
		fill = new ByteStream(sheet);
		fontColor = Color.Black;
		bounds = Rectangle.Empty;
		originalBounds = Rectangle.Empty;
		this.source = source;
		this.layout = layout;
	}

	internal PlotContext GetSheet()
	{
		return sheet;
	}

	internal object GetSource()
	{
		return source;
	}

	public bool Visible
	{
		get
		{
			return visible;
		}
		set
		{
			visible = value;
		}
	}

	public bool UsePageSize
	{
		get
		{
			return usePageSize;
		}
		set
		{
			usePageSize = value;
		}
	}

	internal FillSpec GetTextFrame()
	{
		return textFrame;
	}

	public IPrimaryStreamAccess TextFrame
	{
		get
		{
			return textFrame;
		}
	}

	internal ByteStream GetFill()
	{
		return fill;
	}

	public IShapeFill Fill
	{
		get
		{
			return fill;
		}
	}

	public Font Font
	{
		get
		{
			// The font is created on first read, and only then is FontColor overwritten too, so a
			// colour set before that first read is replaced.
			if (font == null)
			{
				if (layout != LayoutOptions.Default)
				{
					font = MathUtil.rcx(sheet.rfw());
					FontColor = sheet.rfx();
				}
				else
				{
					// With the Default layout the renderer falls back to a fixed 10-point regular
					// font in black instead of asking the sheet.
					font = MathUtil.rcx(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b.yy, 10.0f, FontStyle.Regular);
					FontColor = Color.Black;
				}
			}
			return font;
		}
		set
		{
			font = value;
		}
	}

	internal void SetFont(Font value)
	{
		font = value;
	}

	public Color FontColor
	{
		get
		{
			return fontColor;
		}
		set
		{
			fontColor = value;
		}
	}

	public virtual int Width
	{
		get
		{
			// Chart area and legend sizes are capped at the 4000-unit space: with Left 3500 and
			// width 800 the getter returns 500, while the stored width stays 800.
			if ((layout == LayoutOptions.ChartArea || layout == LayoutOptions.Legend) && !SizeAuto && width + Left > 4000)
			{
				return 4000 - Left;
			}
			return width;
		}
		set
		{
			width = value;
			sizeAuto = false;
		}
	}

	public virtual int Height
	{
		get
		{
			if ((layout == LayoutOptions.ChartArea || layout == LayoutOptions.Legend) && !SizeAuto && height + Top > 4000)
			{
				return 4000 - Top;
			}
			return height;
		}
		set
		{
			height = value;
			sizeAuto = false;
		}
	}

	public virtual int Left
	{
		get
		{
			// Negative offsets read as 0 for chart area and legend, but Bounds and UpdateBounds's
			// axis swaps still use the raw field.
			if ((layout == LayoutOptions.ChartArea || layout == LayoutOptions.Legend) && left < 0)
			{
				return 0;
			}
			return left;
		}
		set
		{
			left = value;
			leftAuto = false;
		}
	}

	public virtual int Top
	{
		get
		{
			if ((layout == LayoutOptions.ChartArea || layout == LayoutOptions.Legend) && top < 0)
			{
				return 0;
			}
			return top;
		}
		set
		{
			top = value;
			topAuto = false;
		}
	}

	/// <summary>
	/// Built from the raw fields, so none of the clamping in Width, Height, Left and Top applies
	/// here.
	/// </summary>
	public virtual Rectangle Bounds
	{
		get
		{
			return new Rectangle(left, top, width, height);
		}
		set
		{
			left = value.X;
			top = value.Y;
			width = value.Width;
			height = value.Height;
			leftAuto = false;
			topAuto = false;
			sizeAuto = false;
		}
	}

	public bool LeftAuto
	{
		get
		{
			return leftAuto;
		}
		set
		{
			leftAuto = value;
		}
	}

	public bool TopAuto
	{
		get
		{
			return topAuto;
		}
		set
		{
			topAuto = value;
		}
	}

	public bool SizeAuto
	{
		get
		{
			return sizeAuto;
		}
		set
		{
			sizeAuto = value;
		}
	}

	/// <summary>
	/// Converts layout units to pixels as value × available extent ÷ unit scale, passed to
	/// MathUtil.rda; e.g. width 500 with available width 800 at scale 1000 gives 400.
	/// </summary>
	internal Size GetSizeInPixels()
	{
		int pixelWidth = MathUtil.rda((float)Width * (float)GetAvailableWidth() / GetUnitScale());
		int pixelHeight = MathUtil.rda((float)Height * (float)GetAvailableHeight() / GetUnitScale());
		return new Size(pixelWidth, pixelHeight);
	}

	internal int GetWidthInPixels()
	{
		return MathUtil.rda((float)Width * (float)GetAvailableWidth() / GetUnitScale());
	}

	internal int GetHeightInPixels()
	{
		return MathUtil.rda((float)Height * (float)GetAvailableHeight() / GetUnitScale());
	}

	internal int GetLeftInPixels()
	{
		return MathUtil.rda((float)Left * (float)GetAvailableWidth() / GetUnitScale());
	}

	internal int GetTopInPixels()
	{
		return MathUtil.rda((float)Top * (float)GetAvailableHeight() / GetUnitScale());
	}

	/// <summary>
	/// Recomputes bounds in pixels from originalBounds plus the user offsets; the branch taken
	/// depends on the layout, UsePageSize and, for data labels, the label's TokenKind.
	/// </summary>
	internal void UpdateBounds()
	{
		// Starting again from originalBounds keeps repeated calls from stacking the offset twice.
		bounds.X = originalBounds.X;
		bounds.Y = originalBounds.Y;
		bounds.Width = originalBounds.Width;
		bounds.Height = originalBounds.Height;
		TokenKind kind = TokenKind.Default;
		int margin = Defaults.awrx;
		// For data labels the source must be a Cell3 or a DataPoint3; any other object makes the
		// cast throw.
		if (layout == LayoutOptions.DataLabel)
		{
			if (source is Cell3)
			{
				kind = ((Cell3)source).aqbr();
			}
			else
			{
				kind = ((DataPoint3)source).lrw().iss().aqbr();
			}
			// Hidden or unset labels keep the original rectangle unchanged.
			if (kind == TokenKind.Hidden || kind == TokenKind.None)
			{
				return;
			}
		}
		if (!leftAuto)
		{
			if ((layout == LayoutOptions.DataLabel || layout == LayoutOptions.DisplayUnit) && !UsePageSize)
			{
				int x = bounds.X;
				// For vertical labels the top offset, scaled against the width, is subtracted from
				// X; left is swapped with top and put back right after, so later getters see the
				// stored value.
				if (kind == TokenKind.Vertical)
				{
					int savedLeft = left;
					left = top;
					x -= GetLeftInPixels();
					left = savedLeft;
				}
				else
				{
					x += GetLeftInPixels();
				}
				// X is raised to at least the margin, then moved left if the right edge plus the
				// margin passes the sheet extent.
				bounds.X = ((x >= margin) ? x : margin);
				if (bounds.Right + margin > sheet.__n5feceb66ffc86f38d952786c())
				{
					bounds.X = sheet.__n5feceb66ffc86f38d952786c() - margin - bounds.Width;
				}
			}
			else if ((layout == LayoutOptions.PlotArea || layout == LayoutOptions.AxisTitle || layout == LayoutOptions.ChartTitle) && !UsePageSize)
			{
				int x = bounds.X;
				if (GetSource() is AxisScale && layout == LayoutOptions.AxisTitle)
				{
					AxisScale axis = (AxisScale)GetSource();
					// For axis titles on left or right axes the agec flag decides whether the
					// offset is added or subtracted; on bottom or top axes the top offset is used
					// for X.
					if (axis.ageo() == Anchor2.Left || axis.ageo() == Anchor2.Right)
					{
						if (axis.agec)
						{
							x += GetLeftInPixels();
						}
						else
						{
							x -= GetLeftInPixels();
						}
					}
					else if (axis.ageo() == Anchor2.Bottom || axis.ageo() == Anchor2.Top)
					{
						int savedLeft = left;
						left = top;
						x += GetLeftInPixels();
						left = savedLeft;
					}
					else
					{
						x += GetLeftInPixels();
					}
				}
				else
				{
					x += GetLeftInPixels();
				}
				bounds.X = ((x >= margin) ? x : margin);
				if (bounds.Right + margin > sheet.__n5feceb66ffc86f38d952786c())
				{
					bounds.X = sheet.__n5feceb66ffc86f38d952786c() - margin - bounds.Width;
				}
			}
			else if (layout != LayoutOptions.ChartArea)
			{
				bounds.X = GetLeftInPixels();
				if (layout == LayoutOptions.Legend)
				{
					bounds.X += margin;
				}
			}
		}
		if (!topAuto)
		{
			if ((layout == LayoutOptions.DataLabel || layout == LayoutOptions.DisplayUnit) && !UsePageSize)
			{
				int y = bounds.Y;
				// Mirrors the horizontal case: vertical labels take the left offset, scaled
				// against the height, away from Y.
				if (kind == TokenKind.Vertical)
				{
					int savedTop = top;
					top = left;
					y -= GetTopInPixels();
					top = savedTop;
				}
				else
				{
					y += GetTopInPixels();
				}
				bounds.Y = ((y >= margin) ? y : margin);
				if (bounds.Bottom + margin > sheet.__n031b4af5197ec30a926f48cf())
				{
					bounds.Y = sheet.__n031b4af5197ec30a926f48cf() - margin - bounds.Height;
				}
			}
			else if ((layout == LayoutOptions.PlotArea || layout == LayoutOptions.AxisTitle || layout == LayoutOptions.ChartTitle) && !UsePageSize)
			{
				int y = bounds.Y;
				if (GetSource() is AxisScale && layout == LayoutOptions.AxisTitle)
				{
					AxisScale axis = (AxisScale)GetSource();
					// The vertical axis cases swap roles with the horizontal ones: left and right
					// axes always subtract, and bottom and top axes apply agec to the left offset.
					if (axis.ageo() == Anchor2.Left || axis.ageo() == Anchor2.Right)
					{
						y -= GetTopInPixels();
					}
					else if (axis.ageo() == Anchor2.Bottom || axis.ageo() == Anchor2.Top)
					{
						int savedTop = top;
						top = left;
						if (axis.agec)
						{
							y -= GetTopInPixels();
						}
						else
						{
							y += GetTopInPixels();
						}
						top = savedTop;
					}
					else
					{
						y += GetTopInPixels();
					}
				}
				else
				{
					y += GetTopInPixels();
				}
				bounds.Y = ((y >= margin) ? y : margin);
				if (bounds.Bottom + margin > sheet.__n031b4af5197ec30a926f48cf())
				{
					bounds.Y = sheet.__n031b4af5197ec30a926f48cf() - margin - bounds.Height;
				}
			}
			else if (layout != LayoutOptions.ChartArea)
			{
				bounds.Y = GetTopInPixels();
				if (layout == LayoutOptions.Legend)
				{
					bounds.Y += margin;
				}
			}
		}
		// Only a legend with an explicit size gets its width and height replaced; other elements
		// keep the original size.
		if (!sizeAuto && layout == LayoutOptions.Legend)
		{
			Size size = GetSizeInPixels();
			bounds.Width = size.Width;
			bounds.Height = size.Height;
		}
	}

	internal void SetAvailableWidth(int value)
	{
		availableWidth = value;
	}

	internal void SetAvailableHeight(int value)
	{
		availableHeight = value;
	}

	private void SetUnitScale(int value)
	{
		unitScale = value;
	}

	/// <summary>
	/// Gives the number of layout units that equals 5 pixels; at scale 4000 and an available height
	/// of 800 that is 25.
	/// </summary>
	internal int GetScaledMaxHeight()
	{
		return MathUtil.rda(5f * GetUnitScale() / GetAvailableHeight());
	}

	internal int GetScaledMaxSize()
	{
		return MathUtil.rda(5f * GetUnitScale() / GetAvailableWidth());
	}

	/// <summary>
	/// Must match GetAvailableHeight and GetUnitScale case by case, since every pixel conversion
	/// combines the three.
	/// </summary>
	private int GetAvailableWidth()
	{
		int margin = Defaults.awrx;
		switch (layout)
		{
		case LayoutOptions.ChartArea:
		case LayoutOptions.PlotArea:
		case LayoutOptions.Legend:
			return sheet.__n5feceb66ffc86f38d952786c() - 2 * margin;
		default:
			if (UsePageSize)
			{
				return sheet.__n5feceb66ffc86f38d952786c() - 2 * margin;
			}
			return availableWidth;
		}
	}

	private int GetAvailableHeight()
	{
		int margin = Defaults.awrx;
		switch (layout)
		{
		default:
			if (UsePageSize)
			{
				return sheet.__n031b4af5197ec30a926f48cf() - 2 * margin;
			}
			return availableHeight;
		case LayoutOptions.ChartArea:
		case LayoutOptions.PlotArea:
		case LayoutOptions.Legend:
			return sheet.__n031b4af5197ec30a926f48cf() - 2 * margin;
		}
	}

	private int GetUnitScale()
	{
		switch (layout)
		{
		case LayoutOptions.ChartArea:
		case LayoutOptions.PlotArea:
		case LayoutOptions.Legend:
			return 4000;
		case LayoutOptions.AxisTitle:
		case LayoutOptions.DataLabel:
		case LayoutOptions.ChartTitle:
		case LayoutOptions.DisplayUnit:
			if (UsePageSize)
			{
				return 4000;
			}
			return 1000;
		default:
			return unitScale;
		}
	}

	/// <summary>
	/// Turns the current pixel bounds back into the 4000-unit space against the sheet extent less
	/// two margins, whatever the element's own layout scale.
	/// </summary>
	internal Rectangle GetScaledBounds()
	{
		UpdateBounds();
		Rectangle result = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		int margin = Defaults.awrx;
		// The margin is removed only when the coordinate exceeds it, so a coordinate sitting at or
		// below the margin is kept as is.
		if (result.X > margin)
		{
			result.X -= margin;
		}
		if (result.Y > margin)
		{
			result.Y -= margin;
		}
		int pointCount = 4000;
		int pageHeight = sheet.__n031b4af5197ec30a926f48cf() - 2 * margin;
		int pageWidth = sheet.__n5feceb66ffc86f38d952786c() - 2 * margin;
		TokenKind kind = TokenKind.Default;
		if (layout == LayoutOptions.DataLabel)
		{
			kind = ((!(source is Cell3)) ? ((DataPoint3)source).lrw().iss().aqbr() : ((Cell3)source).aqbr());
		}
		// For vertical data labels X is derived from the pixel Y against pageHeight.
		if (layout == LayoutOptions.DataLabel && kind == TokenKind.Vertical)
		{
			result.X = MathUtil.rda((double)pointCount * (double)result.Y / (double)pageHeight);
			result.Y = MathUtil.rda((double)pointCount * (double)result.X / (double)pageWidth);
		}
		else
		{
			result.X = MathUtil.rda((double)pointCount * (double)result.X / (double)pageWidth);
			result.Y = MathUtil.rda((double)pointCount * (double)result.Y / (double)pageHeight);
		}
		result.Width = MathUtil.rda((double)pointCount * (double)result.Width / (double)pageWidth);
		result.Height = MathUtil.rda((double)pointCount * (double)result.Height / (double)pageHeight);
		return result;
	}

	/// <summary>
	/// Unlike GetScaledBounds, uses the layout's own scale and extents and reads originalBounds
	/// without calling UpdateBounds; e.g. X 400 after margin removal, available width 800 and scale
	/// 1000 gives 500.
	/// </summary>
	internal Rectangle GetScaledOriginalBounds()
	{
		Rectangle result = new Rectangle(originalBounds.X, originalBounds.Y, originalBounds.Width, originalBounds.Height);
		int margin = Defaults.awrx;
		if (result.X > margin)
		{
			result.X -= margin;
		}
		if (result.Y > margin)
		{
			result.Y -= margin;
		}
		result.X = MathUtil.rda((double)GetUnitScale() * (double)result.X / (double)GetAvailableWidth());
		result.Y = MathUtil.rda((double)GetUnitScale() * (double)result.Y / (double)GetAvailableHeight());
		result.Width = MathUtil.rda((double)GetUnitScale() * (double)result.Width / (double)GetAvailableWidth());
		result.Height = MathUtil.rda((double)GetUnitScale() * (double)result.Height / (double)GetAvailableHeight());
		return result;
	}

	internal float GetRotation()
	{
		// Reading Font here can trigger its lazy creation and the FontColor overwrite.
		return MathUtil.rcy(GetSheet().__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(Font));
	}

	/// <summary>
	/// Refreshes bounds first, then reports empty when either the pixel width or height is zero or
	/// negative.
	/// </summary>
	internal bool IsEmpty()
	{
		UpdateBounds();
		if (bounds.Width <= 0)
		{
			return true;
		}
		if (bounds.Height > 0)
		{
			return false;
		}
		return true;
	}

	~PageRenderer()
	{
		Dispose(false);
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The font is disposed here even when it was supplied through the setter or SetFont, so a
	/// caller must not share that Font elsewhere after assigning it.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (!disposed)
		{
			if (disposing)
			{
				if (font != null)
				{
					font.Dispose();
				}
				if (textFrame != null)
				{
					textFrame.Dispose();
				}
			}
			disposed = true;
		}
	}
}
