/*
 * Holds the position, size, font and text color of one chart element whose role is set by a
 * ShapeKind, with position and size stored in abstract units and turned into pixels when needed.
 * Setting Width, Height, Left or Top clears the matching auto flag. ApplyLayout then starts from
 * defaultBounds and writes the manual values into bounds, either as offsets from the default spot
 * (labels, titles, legends) or as absolute positions. Each conversion divides GetUnitScale units
 * over the pixel area from GetAreaWidth/GetAreaHeight. GetDisplayBounds and
 * GetDefaultDisplayBounds turn pixel rectangles back into units.
 */
using System;
using System.Drawing;

internal class CellLayout : CellBase {

	private ChartData chartData;
	private ColorSwatch swatch;
	private DataSeries series;
	private Font font;
	private Color textColor;
	private int width;
	private int height;
	private int left;
	private int top;
	private object source;
	private ShapeKind kind;
	/// <summary>
	/// Pixel width used as the conversion area for kinds other than ChartArea, Title and PlotArea
	/// while not selected; set through SetFixedWidth.
	/// </summary>
	private int fixedWidth;
	private int fixedHeight;
	/// <summary>
	/// Units per area for kinds that GetUnitScale does not list by name.
	/// </summary>
	private int unitScale;
	private bool isSelected;
	private bool disposed;

	/// <summary>
	/// Pixel rectangle written by ApplyLayout; each call first resets it from defaultBounds, so
	/// direct edits to it are lost on the next layout.
	/// </summary>
	internal Rectangle bounds = Rectangle.Empty;
	/// <summary>
	/// Pixel rectangle of the automatic position, used by ApplyLayout as the base that offsets are
	/// added to.
	/// </summary>
	internal Rectangle defaultBounds = Rectangle.Empty;

	/// <summary>
	/// While true, ApplyLayout keeps the X of defaultBounds; the Left setter and SetBounds clear
	/// it.
	/// </summary>
	private bool xIsAuto = true;
	private bool yIsAuto = true;
	private bool sizeIsAuto = true;
	private bool isVisible = true;

	internal CellLayout(ChartData A_0, object A_1, ShapeKind A_2) {
		chartData = A_0;
		left = 0;
		top = 0;
		width = 0;
		height = 0;
		swatch = new ColorSwatch(A_0);
		series = new DataSeries(A_0);
		textColor = Color.Black;
		bounds = Rectangle.Empty;
		defaultBounds = Rectangle.Empty;
		source = A_1;
		kind = A_2;
	}

	internal ChartData Sheet {
		get { return chartData; }
	}

	internal object Source {
		get { return source; }
	}

	public bool IsVisible {
		get { return isVisible; }
		set { isVisible = value; }
	}

	public bool IsSelected {
		get { return isSelected; }
		set { isSelected = value; }
	}

	/// <summary>
	/// BorderPainter and Fill return the same swatch object, and ShadowPainter and View return the
	/// same series object.
	/// </summary>
	internal ColorSwatch BorderPainter {
		get { return swatch; }
	}

	public FillContext Fill {
		get { return swatch; }
	}

	internal DataSeries ShadowPainter {
		get { return series; }
	}

	public CanvasView View {
		get { return series; }
	}

	/// <summary>
	/// Gets or sets the font of the text body.
	/// </summary>
	public Font ResolvedFont {
		// The font is created on first read, and creating it also overwrites the text color: a
		// chart-font clone plus the chart font color for any kind except None, or 10pt sans-serif
		// plus black for None.
		get {
			if (font == null) {
				if (kind != ShapeKind.None) {
					font = ChartRenderHelper.CloneFont(chartData.GetFont());
					SetTextColor(chartData.GetFontColor());
				} else {
					font = ChartRenderHelper.CreateFontWithFallback(FontFamily.GenericSansSerif.Name, 10f, FontStyle.Regular);
					SetTextColor(Color.Black);
				}
			}
			return font;
		}
		// Assigning keeps the current text color; whatever font is held here is disposed by
		// DisposeCore.
		set { font = value; }
	}

	internal void SetFont(Font A_0) {
		font = A_0;
	}

	/// <summary>
	/// Gets the color of the text body.
	/// </summary>
	public Color TextColor {
		get { return textColor; }
	}

	/// <summary>
	/// Sets the color of the text body.
	/// </summary>
	public void SetTextColor(Color value) {
		textColor = value;
	}

	/// <summary>
	/// Gets or sets the width of the shape.
	/// </summary>
	public virtual int Width {
		// For ChartArea and PlotArea with a manual size, the width is cut so the right edge stops
		// at 4000 units; for example, Left 3000 and a stored width of 1500 give 1000.
		get {
			if (kind == ShapeKind.ChartArea || kind == ShapeKind.PlotArea) {
				if (!SizeIsAuto && width + Left > 4000)
					return 4000 - Left;
			}
			return width;
		}
		set { width = value; sizeIsAuto = false; }
	}

	/// <summary>
	/// Gets or sets the height of the shape.
	/// </summary>
	public virtual int Height {
		get {
			if (kind == ShapeKind.ChartArea || kind == ShapeKind.PlotArea) {
				if (!SizeIsAuto && height + Top > 4000)
					return 4000 - Top;
			}
			return height;
		}
		set { height = value; sizeIsAuto = false; }
	}

	/// <summary>
	/// Gets or sets the X-coordinate of the shape.
	/// </summary>
	public virtual int Left {
		// ChartArea and PlotArea report a negative stored left as 0; the stored value itself is
		// kept.
		get {
			if (kind == ShapeKind.ChartArea || kind == ShapeKind.PlotArea) {
				if (left < 0)
					return 0;
			}
			return left;
		}
		set { left = value; xIsAuto = false; }
	}

	/// <summary>
	/// Gets or sets the Y-coordinate of the shape.
	/// </summary>
	public virtual int Top {
		get {
			if (kind == ShapeKind.ChartArea || kind == ShapeKind.PlotArea) {
				if (top < 0)
					return 0;
			}
			return top;
		}
		set { top = value; yIsAuto = false; }
	}

	/// <summary>
	/// Gets the rectangle of the shape.
	/// </summary>
	public virtual Rectangle Bounds {
		// Built from the raw fields, so it skips the 4000-unit cut and zero floor that the Width,
		// Height, Left and Top getters apply.
		get { return new Rectangle(left, top, width, height); }
	}

	/// <summary>
	/// Marks position and size as manual, so ApplyLayout will use these values.
	/// </summary>
	public virtual void SetBounds(Rectangle A_0) {
		left = A_0.X;
		top = A_0.Y;
		width = A_0.Width;
		height = A_0.Height;
		xIsAuto = false;
		yIsAuto = false;
		sizeIsAuto = false;
	}

	public bool XIsAuto {
		get { return xIsAuto; }
		set { xIsAuto = value; }
	}

	public bool YIsAuto {
		get { return yIsAuto; }
		set { yIsAuto = value; }
	}

	public bool SizeIsAuto {
		get { return sizeIsAuto; }
		set { sizeIsAuto = value; }
	}

	internal Size ComputeSize() {
		// Units times pixel area over unit scale; for example, Width 2000 with an area of 800
		// pixels and a scale of 4000 gives 400 pixels.
		int w = ChartRenderHelper.RoundToNearestInt((float)Width * (float)GetAreaWidth() / GetUnitScale());
		int h = ChartRenderHelper.RoundToNearestInt((float)Height * (float)GetAreaHeight() / GetUnitScale());
		return new Size(w, h);
	}

	internal int ComputeWidth() {
		return ChartRenderHelper.RoundToNearestInt((float)Width * (float)GetAreaWidth() / GetUnitScale());
	}

	internal int ComputeHeight() {
		return ChartRenderHelper.RoundToNearestInt((float)Height * (float)GetAreaHeight() / GetUnitScale());
	}

	internal int ComputeLeftPixels() {
		return ChartRenderHelper.RoundToNearestInt((float)Left * (float)GetAreaWidth() / GetUnitScale());
	}

	internal int ComputeTopPixels() {
		return ChartRenderHelper.RoundToNearestInt((float)Top * (float)GetAreaHeight() / GetUnitScale());
	}

	internal void ApplyLayout() {
		bounds.X = defaultBounds.X;
		bounds.Y = defaultBounds.Y;
		bounds.Width = defaultBounds.Width;
		bounds.Height = defaultBounds.Height;
		// Stays Column for every kind except DataLabel, so only data labels can take the Bar or
		// early-return paths below.
		TokenKind5 seriesKind = TokenKind5.Column;
		int padding = ListHelper.Padding;

		// A data label's source must be a DataSeries3 or a DataPoint3, or the cast fails; Surface
		// and Radar labels return here and keep their default bounds.
		if (kind == ShapeKind.DataLabel) {
			if (source is DataSeries3)
				seriesKind = ((DataSeries3)source).GetChartKind();
			else
				seriesKind = ((DataPoint3)source).GetOwner().GetSeries().GetChartKind();
			if (seriesKind == TokenKind5.Surface || seriesKind == TokenKind5.Radar)
				return;
		}

		if (!xIsAuto) {
			// Unselected labels move relative to their default position; their offset is in
			// thousandths of fixedWidth, so fixedWidth 200 and left 100 shift them 20 pixels.
			if ((kind == ShapeKind.DataLabel || kind == ShapeKind.DisplayUnitLabel) && !IsSelected) {
				int x = bounds.X;
				// For Bar charts the stored top is used as the horizontal offset and subtracted;
				// left is swapped in only for the call so ComputeLeftPixels reads it, then
				// restored.
				if (seriesKind == TokenKind5.Bar) {
					int savedLeft = left;
					left = top;
					x -= ComputeLeftPixels();
					left = savedLeft;
				} else {
					x += ComputeLeftPixels();
				}
				// Keeps the left edge at least padding from the chart, then shifts it left if the
				// right edge plus padding would pass the chart width.
				bounds.X = x >= padding ? x : padding;
				if (bounds.Right + padding > chartData.GetWidth())
					bounds.X = chartData.GetWidth() - padding - bounds.Width;
			} else if ((kind == ShapeKind.Title || kind == ShapeKind.AxisTitle || kind == ShapeKind.Legend) && !IsSelected) {
				int x = bounds.X;
				// Axis titles move according to the axis anchor: value axes subtract the offset
				// unless reversed, and category axes use the stored top as the X offset.
				if (Source is AxisScale2 && kind == ShapeKind.AxisTitle) {
					AxisScale2 axis = (AxisScale2)Source;
					AnchorMode mode = axis.GetAnchorMode();
					if (mode == AnchorMode.Value || mode == AnchorMode.SecondaryValue) {
						if (axis.IsReversed)
							x += ComputeLeftPixels();
						else
							x -= ComputeLeftPixels();
					} else if (mode == AnchorMode.Category || mode == AnchorMode.SecondaryCategory) {
						int savedLeft = left;
						left = top;
						x += ComputeLeftPixels();
						left = savedLeft;
					} else {
						x += ComputeLeftPixels();
					}
				} else {
					x += ComputeLeftPixels();
				}
				bounds.X = x >= padding ? x : padding;
				if (bounds.Right + padding > chartData.GetWidth())
					bounds.X = chartData.GetWidth() - padding - bounds.Width;
			} else if (kind != ShapeKind.ChartArea) {
				bounds.X = ComputeLeftPixels();
				if (kind == ShapeKind.PlotArea)
					bounds.X += padding;
			}
		}

		if (!yIsAuto) {
			if ((kind == ShapeKind.DataLabel || kind == ShapeKind.DisplayUnitLabel) && !IsSelected) {
				int y = bounds.Y;
				if (seriesKind == TokenKind5.Bar) {
					int savedTop = top;
					top = left;
					y -= ComputeTopPixels();
					top = savedTop;
				} else {
					y += ComputeTopPixels();
				}
				bounds.Y = y >= padding ? y : padding;
				if (bounds.Bottom + padding > chartData.GetHeight())
					bounds.Y = chartData.GetHeight() - padding - bounds.Height;
			} else if ((kind == ShapeKind.Title || kind == ShapeKind.AxisTitle || kind == ShapeKind.Legend) && !IsSelected) {
				int y = bounds.Y;
				if (Source is AxisScale2 && kind == ShapeKind.AxisTitle) {
					AxisScale2 axis = (AxisScale2)Source;
					AnchorMode mode = axis.GetAnchorMode();
					if (mode == AnchorMode.Value || mode == AnchorMode.SecondaryValue) {
						y -= ComputeTopPixels();
					} else if (mode == AnchorMode.Category || mode == AnchorMode.SecondaryCategory) {
						int savedTop = top;
						top = left;
						if (axis.IsReversed)
							y -= ComputeTopPixels();
						else
							y += ComputeTopPixels();
						top = savedTop;
					} else {
						y += ComputeTopPixels();
					}
				} else {
					y += ComputeTopPixels();
				}
				bounds.Y = y >= padding ? y : padding;
				if (bounds.Bottom + padding > chartData.GetHeight())
					bounds.Y = chartData.GetHeight() - padding - bounds.Height;
			} else if (kind != ShapeKind.ChartArea) {
				bounds.Y = ComputeTopPixels();
				if (kind == ShapeKind.PlotArea)
					bounds.Y += padding;
			}
		}

		// Only PlotArea takes a manual size; every other kind keeps the default width and height.
		if (!sizeIsAuto && kind == ShapeKind.PlotArea) {
			Size size = ComputeSize();
			bounds.Width = size.Width;
			bounds.Height = size.Height;
		}
	}

	internal void SetFixedWidth(int A_0) {
		fixedWidth = A_0;
	}

	internal void SetFixedHeight(int A_0) {
		fixedHeight = A_0;
	}

	internal int ComputeRowCount() {
		// Units that make up five pixels vertically; for example, a scale of 4000 over an
		// 800-pixel area gives 25.
		return ChartRenderHelper.RoundToNearestInt(5f * GetUnitScale() / GetAreaHeight());
	}

	internal int ComputeColumnCount() {
		return ChartRenderHelper.RoundToNearestInt(5f * GetUnitScale() / GetAreaWidth());
	}

	/// <summary>
	/// ChartArea, Title and PlotArea, and any selected element, use the chart width minus padding
	/// on both sides; other kinds use fixedWidth.
	/// </summary>
	private int GetAreaWidth() {
		int padding = ListHelper.Padding;
		switch (kind) {
			case ShapeKind.ChartArea:
			case ShapeKind.Title:
			case ShapeKind.PlotArea:
				return chartData.GetWidth() - 2 * padding;
		}
		if (IsSelected)
			return chartData.GetWidth() - 2 * padding;
		return fixedWidth;
	}

	private int GetAreaHeight() {
		int padding = ListHelper.Padding;
		switch (kind) {
			case ShapeKind.ChartArea:
			case ShapeKind.Title:
			case ShapeKind.PlotArea:
				return chartData.GetHeight() - 2 * padding;
		}
		if (IsSelected)
			return chartData.GetHeight() - 2 * padding;
		return fixedHeight;
	}

	/// <summary>
	/// Unselected labels, axis titles and legends use 1000 units over their fixed area; when
	/// selected they switch to 4000 over the chart area, the same as the chart-level kinds.
	/// </summary>
	private int GetUnitScale() {
		switch (kind) {
			case ShapeKind.ChartArea:
			case ShapeKind.Title:
			case ShapeKind.PlotArea:
				return 4000;
			case ShapeKind.AxisTitle:
			case ShapeKind.DataLabel:
			case ShapeKind.Legend:
			case ShapeKind.DisplayUnitLabel:
				return IsSelected ? 4000 : 1000;
			default:
				return unitScale;
		}
	}

	/// <summary>
	/// Lays out, removes the padding from X and Y when they exceed it, and converts pixels to units
	/// on a fixed 4000 scale over the padded chart area; for example, X 210 with padding 10 and
	/// area width 800 gives 1000.
	/// </summary>
	internal Rectangle GetDisplayBounds() {
		ApplyLayout();
		Rectangle result = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		int padding = ListHelper.Padding;
		if (result.X > padding)
			result.X -= padding;
		if (result.Y > padding)
			result.Y -= padding;

		int scale = 4000;
		int areaHeight = chartData.GetHeight() - 2 * padding;
		int areaWidth = chartData.GetWidth() - 2 * padding;
		TokenKind5 seriesKind = TokenKind5.Column;
		if (kind == ShapeKind.DataLabel) {
			if (source is DataSeries3)
				seriesKind = ((DataSeries3)source).GetChartKind();
			else
				seriesKind = ((DataPoint3)source).GetOwner().GetSeries().GetChartKind();
		}

		// For Bar data labels the X and Y results trade places, matching the swapped offsets in
		// ApplyLayout; width and height are not swapped.
		if (seriesKind == TokenKind5.Bar) {
			int originalX = result.X;
			result.X = ChartRenderHelper.RoundToNearestInt((double)scale * (double)result.Y / areaHeight);
			result.Y = ChartRenderHelper.RoundToNearestInt((double)scale * (double)originalX / areaWidth);
		} else {
			result.X = ChartRenderHelper.RoundToNearestInt((double)scale * (double)result.X / areaWidth);
			result.Y = ChartRenderHelper.RoundToNearestInt((double)scale * (double)result.Y / areaHeight);
		}
		result.Width = ChartRenderHelper.RoundToNearestInt((double)scale * (double)result.Width / areaWidth);
		result.Height = ChartRenderHelper.RoundToNearestInt((double)scale * (double)result.Height / areaHeight);
		return result;
	}

	/// <summary>
	/// Converts defaultBounds without running a layout, using this kind's own unit scale and area
	/// rather than the fixed 4000.
	/// </summary>
	internal Rectangle GetDefaultDisplayBounds() {
		Rectangle result = new Rectangle(defaultBounds.X, defaultBounds.Y, defaultBounds.Width, defaultBounds.Height);
		int padding = ListHelper.Padding;
		if (result.X > padding)
			result.X -= padding;
		if (result.Y > padding)
			result.Y -= padding;
		result.X = ChartRenderHelper.RoundToNearestInt((double)GetUnitScale() * (double)result.X / GetAreaWidth());
		result.Y = ChartRenderHelper.RoundToNearestInt((double)GetUnitScale() * (double)result.Y / GetAreaHeight());
		result.Width = ChartRenderHelper.RoundToNearestInt((double)GetUnitScale() * (double)result.Width / GetAreaWidth());
		result.Height = ChartRenderHelper.RoundToNearestInt((double)GetUnitScale() * (double)result.Height / GetAreaHeight());
		return result;
	}

	internal float GetScaleFactor() {
		// Reading ResolvedFont here can create the font and reset the text color as a side effect.
		return ChartRenderHelper.CeilingToInt(Sheet.GetRenderContext().GetMeasurer().MeasureHeight(ResolvedFont));
	}

	internal bool HasVisibleArea() {
		// Returns true when the laid-out bounds have zero or negative width or height; the call
		// also rewrites bounds.
		ApplyLayout();
		return bounds.Width <= 0 || bounds.Height <= 0;
	}

	~CellLayout() {
		DisposeCore(false);
	}

	public void Dispose() {
		DisposeCore(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The flag makes a second call do nothing; the font and swatch are disposed only on the
	/// Dispose path, never from the finalizer.
	/// </summary>
	protected virtual void DisposeCore(bool A_0) {
		if (disposed)
			return;
		if (A_0) {
			if (font != null)
				font.Dispose();
			if (swatch != null)
				swatch.Dispose();
		}
		disposed = true;
	}
}
