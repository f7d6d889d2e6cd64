/*
 * RoundedPainter draws chart backgrounds and frames with GDI+: PaintRoundedBorder fills and
 * outlines a text box rectangle, and PaintControlFrame fills the chart area and draws its outline,
 * as plain rectangles when AllowZoom is true and otherwise as boxes with corner radius 13. The two
 * DrawRoundBox overloads build the same path of lines and quarter arcs and differ only in stroking
 * or filling it. ColorContrast maps a PrintScale to a color derived from a base color, resolving
 * the Auto scales by brightness against a threshold of 0.4.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal struct RoundedPainter
{
	public static void PaintRoundedBorder(Canvas canvas, TextBoxLayout layout)
	{
		if (layout.HasValidBounds())
		{
			return;
		}
		// The brush comes from the layout's text flow over the same bounds and is disposed after
		// filling; the outline is drawn next so it lies on top of the fill.
		using (Brush brush = BrushFactory3.CreateBrush(layout.GetTextFlow(), GraphicsUtilities.ToRectangleF(layout.currentBounds)))
		{
			canvas.FillRectangle(brush, layout.currentBounds);
		}
		LineStyleRenderer.DrawRectangleOutline(canvas, layout.currentBounds, layout.GetFormatSettings());
	}

	public static void PaintControlFrame(Canvas canvas, ChartView view)
	{
		ElementStyle style = view.GetChartArea().GetFormatSettings();
		float lineWidth = (float)style.GetSegments().Width();
		Size size = view.GetImageSize();
		Rectangle bounds = new Rectangle(0, 0, size.Width, size.Height);
		RectangleF frame;
		// For line widths up to 1 the frame shrinks by one pixel so the right and bottom edges
		// stay inside the image; wider lines are offset by half their width because the stroke is
		// centred on the path, e.g. width 4 starts the frame at (2, 2).
		if (lineWidth <= 1f)
		{
			frame = new RectangleF(0f, 0f, view.Width - 1, view.get_Height() - 1);
		}
		else
		{
			frame = new RectangleF(lineWidth / 2f, lineWidth / 2f, view.Width, view.get_Height());
		}
		// With zoom allowed, the background fill and outline are drawn as plain rectangles and the
		// rounded drawing below is skipped.
		if (view.AllowZoom())
		{
			BrushFactory3.FillRectangle(canvas, GraphicsUtilities.ToRectangleF(bounds), view.GetChartArea().GetTextFlow());
			LineStyleRenderer.DrawRectangleCoords(canvas, frame.X, frame.Y, frame.Width, frame.Height, view.GetChartArea().GetFormatSettings());
			return;
		}
		// The fill uses the full image bounds and the outline the adjusted frame; each brush and
		// pen is disposed by its using block.
		using (Brush brush = BrushFactory3.CreateBrush(view.GetChartArea().GetTextFlow(), GraphicsUtilities.ToRectangleF(bounds)))
		{
			DrawRoundBox(canvas, brush, bounds.X, bounds.Y, bounds.Width, bounds.Height, 13f);
		}
		using (Pen pen = LineStyleRenderer.CreateDashedPen(view.GetChartArea().GetFormatSettings()))
		{
			DrawRoundBox(canvas, pen, frame.X, frame.Y, frame.Width, frame.Height, 13f);
		}
	}

	private static void DrawRoundBox(Canvas canvas, Pen pen, float x, float y, float width, float height, float radius)
	{
		// The path runs clockwise: top edge, top-right arc from 270°, right edge, bottom-right arc
		// from 0°, bottom edge, bottom-left arc from 90°, left edge, and top-left arc from 180°.
		// Each arc sweeps 90° inside a square of side 2 × radius, and CloseFigure joins the end
		// back to the start.
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddLine(x + radius, y, x + width - radius * 2f, y);
		graphicsPath.AddArc(x + width - radius * 2f, y, radius * 2f, radius * 2f, 270f, 90f);
		graphicsPath.AddLine(x + width, y + radius, x + width, y + height - radius * 2f);
		graphicsPath.AddArc(x + width - radius * 2f, y + height - radius * 2f, radius * 2f, radius * 2f, 0f, 90f);
		graphicsPath.AddLine(x + width - radius * 2f, y + height, x + radius, y + height);
		graphicsPath.AddArc(x, y + height - radius * 2f, radius * 2f, radius * 2f, 90f, 90f);
		graphicsPath.AddLine(x, y + height - radius * 2f, x, y + radius);
		graphicsPath.AddArc(x, y, radius * 2f, radius * 2f, 180f, 90f);
		graphicsPath.CloseFigure();
		canvas.DrawPath(pen, graphicsPath);
	}

	/// <summary>
	/// Builds the same path as the Pen overload but fills it instead of stroking it.
	/// </summary>
	private static void DrawRoundBox(Canvas canvas, Brush brush, float x, float y, float width, float height, float radius)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddLine(x + radius, y, x + width - radius * 2f, y);
		graphicsPath.AddArc(x + width - radius * 2f, y, radius * 2f, radius * 2f, 270f, 90f);
		graphicsPath.AddLine(x + width, y + radius, x + width, y + height - radius * 2f);
		graphicsPath.AddArc(x + width - radius * 2f, y + height - radius * 2f, radius * 2f, radius * 2f, 0f, 90f);
		graphicsPath.AddLine(x + width - radius * 2f, y + height, x + radius, y + height);
		graphicsPath.AddArc(x, y + height - radius * 2f, radius * 2f, radius * 2f, 90f, 90f);
		graphicsPath.AddLine(x, y + height - radius * 2f, x, y + radius);
		graphicsPath.AddArc(x, y, radius * 2f, radius * 2f, 180f, 90f);
		graphicsPath.CloseFigure();
		canvas.FillPath(brush, graphicsPath);
	}
}

internal struct ColorContrast
{
	private static readonly float BrightnessThreshold;

	public static Color GetContrastColor(PrintScale scale, Color color)
	{
		// Auto scales are first turned into a concrete darker or lighter scale, so the switch
		// below never receives them.
		if (scale == PrintScale.AutoLight || scale == PrintScale.AutoMedium)
		{
			scale = ResolveAutoScale(color, scale);
		}
		// The amount stays 0 for any scale not handled in the switch, so AdjustColor is then
		// called with 0.
		float amount = 0f;
		switch (scale)
		{
		case PrintScale.None:
			return Color.Transparent;
		case PrintScale.WindowText:
			return SystemColors.WindowText;
		case PrintScale.Original:
			return color;
		// The darker cases negate the same amounts that the lighter cases use.
		case PrintScale.DarkerLight:
			amount = -ColorAdjuster2.LightAmount;
			break;
		case PrintScale.DarkerMedium:
			amount = -ColorAdjuster2.MediumAmount;
			break;
		case PrintScale.LighterLight:
			amount = ColorAdjuster2.LightAmount;
			break;
		case PrintScale.LighterMedium:
			amount = ColorAdjuster2.MediumAmount;
			break;
		case PrintScale.Contrast:
			return GetForeColour(color);
		}
		return ColorAdjuster2.AdjustColor(color, amount);
	}

	private static PrintScale ResolveAutoScale(Color color, PrintScale scale)
	{
		// GetBrightness gives HSL lightness from 0 to 1; above 0.4 the color is darkened,
		// otherwise lightened, with AutoLight choosing the Light amount and AutoMedium the Medium
		// one. E.g. white (1.0) with AutoMedium resolves to DarkerMedium.
		if (color.GetBrightness() > BrightnessThreshold)
		{
			return (scale != PrintScale.AutoLight) ? PrintScale.DarkerMedium : PrintScale.DarkerLight;
		}
		return (scale != PrintScale.AutoLight) ? PrintScale.LighterMedium : PrintScale.LighterLight;
	}

	private static Color GetForeColour(Color color)
	{
		// Using the same threshold, bright colors get black text and dark colors get white.
		if (color.GetBrightness() > BrightnessThreshold)
		{
			return Color.Black;
		}
		return Color.White;
	}

	/// <summary>
	/// The static constructor sets the threshold before any member of the type is used.
	/// </summary>
	static ColorContrast()
	{
		BrightnessThreshold = 0.4f;
	}
}
