/*
 * Draws a preset outline shape by feeding adjustment values, fixed formula tokens, handle data and
 * a five-point outline into a PresetGeometry, then stroking the paths it builds on top of a
 * rectangle fill. Render reads up to two adjustments from Shape.placement and uses 50000 for any
 * that are absent. It places the drawing either at StartX/StartY or at the negated shape bounds.
 * It then switches Target to anti-aliasing, fills the bounding rectangle through GeometryHelper3
 * and strokes the built paths with a pen from PaddingCalc. Finally it calls the base RenderContent
 * and restores the previous smoothing mode.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

internal class BorderedPanelRenderer : ShapeRenderer3
{
	internal BorderedPanelRenderer(Canvas pattern, float imageWidth, float imageHeight, LayoutItem shapeProperty) 
		: base(pattern, imageWidth, imageHeight, shapeProperty)
	{
	}

	internal override void Render()
	{
        float offsetX;
        float offsetY;
		long adjust1 = 0;
		long adjust2 = 0;
		if(Shape.placement == null)
		{
			adjust1 = 50000;
			adjust2 = 50000;
		}
		else
		{
			if (Shape.placement.Adjustments.Count > 0)
			{
				// Convert.ToInt64 takes any convertible boxed value, and a list with one item
				// still gets 50000 for the second value, so [30000] gives 30000 and 50000.
				adjust1 = Convert.ToInt64(Shape.placement.Adjustments[0]);
				adjust2 = Shape.placement.Adjustments.Count > 1 ? Convert.ToInt64(Shape.placement.Adjustments[1]) : 50000;
			}
			else
			{
				adjust1 = 50000;
				adjust2 = 50000;
			}
		}

		NamedValue[] values = new NamedValue[2];
		values[0] = new NamedValue("", adjust1);
		values[1] = new NamedValue("", adjust2);

		FormulaToken5[] formulas = new FormulaToken5[4];
		formulas[0] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false);
		formulas[1] = new FormulaToken5("", SegmentKind.AddDivide, -27273042329612L, -27273042329610L, 2L, false);
		formulas[2] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false);
		formulas[3] = new FormulaToken5("", SegmentKind.AddDivide, -27273042329609L, -27273042329614L, 2L, false);

		FontMetricsData[] handles = new FontMetricsData[2];
		handles[0] = new FontMetricsData(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329615L);
		handles[1] = new FontMetricsData(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, -2147483647L, 2147483647L, -27273042329613L, -27273042329614L);

		PathGeometry[] outlines = new PathGeometry[1];
		PathPointType[] kinds = new PathPointType[5];
		kinds[0] = PathPointType.MoveTo;
		kinds[1] = PathPointType.LineTo;
		kinds[2] = PathPointType.LineTo;
		kinds[3] = PathPointType.LineTo;
		kinds[4] = PathPointType.LineTo;
		// Ten coordinate values go with the five point kinds given above.
		outlines[0] = new PathGeometry(kinds, new long[] { -27273042329608L, -27273042329609L, -27273042329612L, -27273042329609L, -27273042329612L, -27273042329614L, -27273042329610L, -27273042329614L, -27273042329610L, -27273042329611L }, 0L, 0L, FillMode2.Normal, true, true);

		PresetGeometry shape = new PresetGeometry(values, formulas, null, handles, outlines, new SegmentBounds(-27273042329608L, -27273042329609L), new SegmentBounds(-27273042329610L, -27273042329611L));
		shape.Kind(RenderFlags.None);

		if (Shape.isAnchored || Shape.isEdited)
		{
			offsetX = StartX;
			offsetY = StartY;
		}
		else
		{
			// Neither anchored nor edited: the bounds origin is negated, so bounds at (120, 40)
			// give a rectangle starting at (-120, -40).
			offsetX = -Shape.Bounds().X;
			offsetY = -Shape.Bounds().Y;
		}

		RectangleF rect = new RectangleF(offsetX, offsetY, Shape.OffsetBounds().Width, Shape.OffsetBounds().Height);		
		SmoothingMode oldMode = Target.SmoothingMode();
		Target.SetSmoothingMode(SmoothingMode.AntiAlias);

		GraphicsPath shapeSpace = new GraphicsPath();
		shapeSpace.AddRectangle(rect);
		// The fill covers the whole bounding rectangle, not the built outline.
		GeometryHelper3.FillPath(Shape.LayoutHandler(), shapeSpace);
		Pen pen = GeometryHelper3.CreatePen(Shape.PaddingCalc());

		GraphicsPath[] paths = shape.BuildPaths(rect.X, rect.Y, rect.Width, rect.Height);
		int length = paths.Length;
		// With no paths the method returns at once, which skips RenderContent and the
		// smoothing-mode restore below.
		if (length == 0)
		{
			return;
		}
		for (int i = 0; i < length; ++i)
		{
			// The check runs for each path, so an empty PaddingCalc result leaves every outline
			// unstroked while the fill above has still been drawn.
			if (!Shape.PaddingCalc().IsEmpty())
			{
				Target.DrawPath(pen, paths[i]);
			}
		}
		base.RenderContent();
		Target.SetSmoothingMode(oldMode);
	}
}
