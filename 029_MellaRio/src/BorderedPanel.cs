/// <summary>
/// Draws a horizontal band with a notched tail on each side, built from five separate GraphicsPath
/// parts: the central band, the left and right tails, and a small fold detail under each end of the
/// band. Draw asks CreatePartPath for parts 0 to 4, fills all of them with one brush, strokes all
/// of them with one pen, and then lets the base class draw the content on top. CreatePartPath
/// recomputes the fold depth and half band width into the two fields on every call, so all five
/// calls within one Draw see the same values.
/// </summary>
internal class BorderedPanel : ShapeBase
{
	/// <summary>
	/// Half the width of the central band, rewritten by each CreatePartPath call; the band runs
	/// from width/2 - halfBandWidth to width/2 + halfBandWidth.
	/// </summary>
	private float halfBandWidth;

	/// <summary>
	/// Depth of the fold strip along the bottom, rewritten by each CreatePartPath call; the band's
	/// lower edge sits this far above the bottom.
	/// </summary>
	private float foldDepth;

	internal BorderedPanel(Canvas context, float width, float height, ShapeStyle style)
		: base(context, width, height, style)
	{
	}

	internal override void Draw()
	{
		float left = ShapeContext.GetLeft();
		float top = ShapeContext.GetTop();
		float width = ShapeContext.GetWidth();
		float height = ShapeContext.GetHeight();
		// The brush is built against the full bounding rectangle rather than any single part, and
		// that one brush then fills all five parts.
		System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(left, top, width, height);
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		graphicsPath.AddRectangle(bounds);
		System.Drawing.Brush brush = BrushFactory2.CreateBrush(ShapeContext.GetFill(), graphicsPath);
		System.Drawing.Pen pen = BrushFactory2.CreatePen(ShapeContext.GetOutline());
		System.Drawing.Drawing2D.GraphicsPath graphicsPath2 = CreatePartPath(left, top, width, height, 0);
		System.Drawing.Drawing2D.GraphicsPath graphicsPath3 = CreatePartPath(left, top, width, height, 1);
		System.Drawing.Drawing2D.GraphicsPath graphicsPath4 = CreatePartPath(left, top, width, height, 2);
		System.Drawing.Drawing2D.GraphicsPath graphicsPath5 = CreatePartPath(left, top, width, height, 3);
		System.Drawing.Drawing2D.GraphicsPath graphicsPath6 = CreatePartPath(left, top, width, height, 4);
		// Every fill is done before any outline, so where parts overlap, a later part's fill never
		// covers an earlier part's stroke.
		if (!ShapeContext.GetFill().IsEmpty())
		{
			Canvas.FillPath(brush, graphicsPath2);
			Canvas.FillPath(brush, graphicsPath3);
			Canvas.FillPath(brush, graphicsPath4);
			Canvas.FillPath(brush, graphicsPath5);
			Canvas.FillPath(brush, graphicsPath6);
		}
		if (!ShapeContext.GetOutline().IsEmpty())
		{
			Canvas.DrawPath(pen, graphicsPath2);
			Canvas.DrawPath(pen, graphicsPath3);
			Canvas.DrawPath(pen, graphicsPath4);
			Canvas.DrawPath(pen, graphicsPath5);
			Canvas.DrawPath(pen, graphicsPath6);
		}
		// Content is drawn after the fills and outlines so it sits on top of them; the paths are
		// disposed only after that.
		base.DrawContent();
		graphicsPath.Dispose();
		graphicsPath2.Dispose();
		graphicsPath3.Dispose();
		graphicsPath4.Dispose();
		graphicsPath5.Dispose();
		graphicsPath6.Dispose();
		// Texture and hatch brushes from the factory are left undisposed here; every other brush,
		// and the pen, are released.
		if (!(brush is System.Drawing.TextureBrush) && !(brush is System.Drawing.Drawing2D.HatchBrush))
		{
			brush.Dispose();
		}
		pen.Dispose();
	}

	/// <summary>
	/// Builds one part inside the given rectangle: 0 is the central band, 1 and 2 the left and
	/// right tails, and 3 and 4 the left and right fold details. Any value other than 0 to 3 takes
	/// the part 4 branch. Corner curls use ellipses 0.0555 × width wide and fold/2 tall, so each
	/// arc meets its straight edge 0.0277 × width in from the corner.
	/// </summary>
	internal System.Drawing.Drawing2D.GraphicsPath CreatePartPath(float left, float top, float width, float height, int part)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		float inset = 0f;
		float bandTop = 0f;
		float fold = 0f;
		// Adjust values are fractions of 100000. With none, foldDepth is height × 0.16667 and
		// halfBandWidth is width/4; for example, width 200 and height 120 give foldDepth ≈ 20 and
		// halfBandWidth 50.
		if (ShapeContext.AdjustValues == null || ShapeContext.AdjustValues.Values.Count <= 0)
		{
			foldDepth = ShapeContext.GetHeight() * 16667f / 100000f;
			halfBandWidth = ShapeContext.GetWidth() / 2f * 50000f / 100000f;
		}
		else
		{
			// A missing second adjust value falls back to the default band width.
			foldDepth = ShapeContext.GetHeight() * System.Convert.ToSingle(ShapeContext.AdjustValues.Values[0]) / 100000f;
			halfBandWidth = ShapeContext.GetWidth() / 2f * (ShapeContext.AdjustValues.Values.Count > 1 ? System.Convert.ToSingle(ShapeContext.AdjustValues.Values[1]) : 50000f) / 100000f;
		}
		// Traced with width 200, height 120 and the defaults: inset = 100 - 50 = 50, bandTop = 120
		// - 20 = 100, and fold = 120 - 100 = 20, so fold comes back equal to foldDepth.
		inset = width / 2f - halfBandWidth;
		bandTop = height - foldDepth;
		fold = height - bandTop;
		// Part 0 has two figures. The first is the band's lower edge at bandTop with rounded
		// corners. After StartFigure, so that no joining line is drawn, the second runs up the
		// right side, along the rounded top edge and down the left side.
		if (part == 0)
		{
			graphicsPath.AddArc(left + inset, top + bandTop, 0.0555f * width, fold / 2f, 180f, 90f);
			graphicsPath.AddLine(left + inset + 0.0277f * width, top + bandTop, left + width - 0.0277f * width - inset, top + bandTop);
			graphicsPath.AddArc(left + width - 0.0555f * width - inset, top + bandTop, 0.0555f * width, fold / 2f, -90f, 90f);
			graphicsPath.StartFigure();
			graphicsPath.AddLine(left + width - inset, top + height - 3f * fold / 4f, left + width - inset, top + fold / 4f);
			graphicsPath.AddArc(left + width - 0.0555f * width - inset, top, 0.0555f * width, fold / 2f, 0f, -90f);
			graphicsPath.AddLine(left + width - inset - 0.0277f * width, top, left + inset + 0.0277f * width, top);
			graphicsPath.AddArc(left + inset, top, 0.0555f * width, fold / 2f, 270f, -90f);
			graphicsPath.AddLine(left + inset, top + fold / 4f, left + inset, top + height - 3f * fold / 4f);
		}
		else if (part == 1)
		{
			// Left tail: it starts at the shape's left edge at y = fold, runs in to the band,
			// curls under it, and then closes through the bottom-left corner and the notch point
			// (0.125 × width, fold + bandTop/2) back to the start.
			graphicsPath.AddLine(left, top + fold, left + inset, top + fold);
			graphicsPath.AddLine(left + inset, top + fold, left + inset, top + height - 3f * fold / 4f);
			graphicsPath.AddArc(left + inset, top + bandTop, 0.0555f * width, fold / 2f, 180f, -90f);
			graphicsPath.AddLine(left + inset + 0.0277f * width, top + height - fold / 2f, left + inset + 0.1f * width, top + height - fold / 2f);
			graphicsPath.AddArc(left + inset + 0.0722f * width, top + bandTop + fold / 2f, 0.0555f * width, fold / 2f, 270f, 180f);
			graphicsPath.AddLine(left, top + height, left + 0.125f * width, top + fold + bandTop / 2f);
			graphicsPath.AddLine(left + 0.125f * width, top + fold + bandTop / 2f, left, top + fold);
			graphicsPath.CloseFigure();
		}
		else if (part == 2)
		{
			// Mirror of part 1 about the vertical centre line, with the notch point at 0.875 ×
			// width.
			graphicsPath.AddLine(left + width, top + fold, left + width - inset, top + fold);
			graphicsPath.AddLine(left + width - inset, top + fold, left + width - inset, top + height - 3f * fold / 4f);
			graphicsPath.AddArc(left + width - 0.0555f * width - inset, top + bandTop, 0.0555f * width, fold / 2f, 0f, 90f);
			graphicsPath.AddArc(left + width - inset - 0.1277f * width, top + bandTop + fold / 2f, 0.0555f * width, fold / 2f, 270f, -180f);
			graphicsPath.AddLine(left + width, top + height, left + 0.875f * width, top + fold + bandTop / 2f);
			graphicsPath.AddLine(left + 0.875f * width, top + fold + bandTop / 2f, left + width, top + fold);
			graphicsPath.CloseFigure();
		}
		else if (part == 3)
		{
			// Left fold detail: two arcs, then a separate figure of two lines at 0.1277 × width
			// inside the inset. Neither figure is closed explicitly; FillPath closes open figures
			// on its own when filling.
			graphicsPath.AddArc(left + inset, top + bandTop, 0.0555f * width, fold / 2f, 270f, -180f);
			graphicsPath.AddArc(left + inset + 0.0722f * width, top + bandTop + fold / 2f, 0.0555f * width, fold / 2f, 270f, 90f);
			graphicsPath.StartFigure();
			graphicsPath.AddLine(left + inset + 0.1277f * width, top + height - fold / 4f, left + inset + 0.1277f * width, top + bandTop);
			graphicsPath.AddLine(left + inset + 0.1277f * width, top + bandTop, left + inset + 0.0277f * width, top + bandTop);
		}
		else
		{
			// Mirror of part 3 on the right side.
			graphicsPath.AddArc(left + width - 0.0555f * width - inset, top + bandTop, 0.0555f * width, fold / 2f, 270f, 180f);
			graphicsPath.AddArc(left + width - inset - 0.1277f * width, top + bandTop + fold / 2f, 0.0555f * width, fold / 2f, 270f, -90f);
			graphicsPath.StartFigure();
			graphicsPath.AddLine(left + width - inset - 0.1277f * width, top + height - fold / 4f, left + width - inset - 0.1277f * width, top + bandTop);
			graphicsPath.AddLine(left + width - inset - 0.1277f * width, top + bandTop, left + width - inset - 0.0277f * width, top + bandTop);
		}
		return graphicsPath;
	}
}
