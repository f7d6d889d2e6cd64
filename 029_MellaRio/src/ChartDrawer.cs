/*
 * Draws a shape from a preset geometry that is configured once per call from up to three
 * adjustment values, falling back to fixed defaults for any that are missing. Those values, a
 * fixed list of formula tokens, three path definitions and two bounds are handed to
 * PresetGeometry, which turns them into GraphicsPath objects sized to the shape's current width
 * and height at its original position. Each returned path is filled and then outlined. The label
 * is drawn last, with anti-aliasing switched on for the whole drawing and the caller's smoothing
 * mode put back at the end.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Renderer that only overrides DrawShape; its constructor passes every argument to the base
/// renderer unchanged.
/// </summary>
internal class ChartDrawer : ShapeRenderer7
{
	internal ChartDrawer(Canvas canvas, float left, float top, ShapeStyle5 style)
		: base(canvas, left, top, style)
	{
	}

	/// <summary>
	/// Builds the geometry, turns it into paths for the shape's rectangle, paints those paths and
	/// then draws the label. The order matters: paths must exist before painting, and the label
	/// comes last so it sits on top.
	/// </summary>
	internal override void DrawShape()
	{
		// These three values become the named values adj1, adj2 and adj3 below, in that order.
		long num = 0L;
		long num1 = 0L;
		long num2 = 0L;
		// Stored values take precedence position by position. With values [10000] the result is
		// 10000, 50000, 25000, and with no values at all it is 25000, 50000, 25000, so the first
		// default differs only when the list is empty.
		if (this.Shape.Adjustments != null && this.Shape.Adjustments.Values.Count > 0)
		{
			// A stored value that Convert.ToInt64 cannot convert throws here, before anything is
			// drawn.
			num = Convert.ToInt64(this.Shape.Adjustments.Values[0]);
			// The second and third values are read only when the list is long enough. Otherwise
			// they keep the same defaults as the no-adjustment branch.
			num1 = this.Shape.Adjustments.Values.Count > 1 ? Convert.ToInt64(this.Shape.Adjustments.Values[1]) : 50000L;
			num2 = this.Shape.Adjustments.Values.Count > 2 ? Convert.ToInt64(this.Shape.Adjustments.Values[2]) : 25000L;
		}
		else
		{
			// Defaults used when the shape has no adjustments or an empty list.
			num = 25000L;
			num1 = 50000L;
			num2 = 25000L;
		}
		// All operands are passed through exactly as written, so the token list and the path
		// arrays must be edited together. In each path, the length of the long array matches two
		// entries per m and l command and four per arcTo. For example, the first path gives
		// 2+2+2+4+4+2 = 16 entries, the second gives 2+4+2+4 = 12, and the third gives 30. The
		// three paths use different FillMode2 values, and only the third sets its first flag to
		// true.
		PresetGeometry presetGeometry = new PresetGeometry(new NamedValue[] { new NamedValue("adj1", num), new NamedValue("adj2", num1), new NamedValue("adj3", num2) }, new FormulaToken5[] { new FormulaToken5("t", SegmentKind.multiply, 50000L, -27273042329602L, -27273042329604L, false), new FormulaToken5("ls", SegmentKind.pin, 0L, 27273042316902L, -27273042329612L, false), new FormulaToken5("bs", SegmentKind.pin, 0L, 27273042316901L, 100000L, false), new FormulaToken5("l", SegmentKind.multiply, -27273042329604L, -27273042329614L, 100000L, false), new FormulaToken5("l2", SegmentKind.multiply, -27273042329604L, -27273042329613L, 100000L, false), new FormulaToken5("r", SegmentKind.addDivide, -27273042329615L, -27273042329616L, 4L, false), new FormulaToken5("hc", SegmentKind.addSubtract, -27273042329654L, 0L, -27273042329617L, false), new FormulaToken5("sdm", SegmentKind.multiply, -27273042329618L, 2L, 1L, false), new FormulaToken5("ssd", SegmentKind.multiply, -27273042329619L, -27273042329619L, 1L, false), new FormulaToken5("dx1", SegmentKind.multiply, -27273042329615L, -27273042329615L, 1L, false), new FormulaToken5("dx2", SegmentKind.addSubtract, -27273042329620L, 0L, -27273042329621L, false), new FormulaToken5("wh2", SegmentKind.sqrt, -27273042329622L, 0L, 0L, false), new FormulaToken5("dx3", SegmentKind.multiply, -27273042329623L, -27273042329603L, -27273042329619L, false), new FormulaToken5("dx4", SegmentKind.multiply, 100000L, -27273042329624L, -27273042329604L, false), new FormulaToken5("rs2", SegmentKind.pin, 0L, 27273042316903L, -27273042329625L, false), new FormulaToken5("rs1", SegmentKind.multiply, -27273042329604L, 27273042316903L, 100000L, false), new FormulaToken5("dx5'", SegmentKind.addSubtract, -27273042329618L, -27273042329615L, 0L, false), new FormulaToken5("dx6", SegmentKind.multiply, -27273042329603L, -27273042329603L, 1L, false), new FormulaToken5("dx7", SegmentKind.multiply, -27273042329627L, -27273042329627L, 1L, false), new FormulaToken5("wh8", SegmentKind.addSubtract, -27273042329629L, 0L, -27273042329630L, false), new FormulaToken5("wh9", SegmentKind.sqrt, -27273042329631L, 0L, 0L, false), new FormulaToken5("dx9", SegmentKind.multiply, -27273042329632L, -27273042329618L, -27273042329603L, false), new FormulaToken5("dx10'", SegmentKind.addSubtract, -27273042329618L, -27273042329633L, 0L, false), new FormulaToken5("wd8'", SegmentKind.addSubtract, -27273042329628L, -27273042329633L, 0L, false), new FormulaToken5("x8r", SegmentKind.addSubtract, -27273042329616L, 0L, -27273042329615L, false), new FormulaToken5("dx1'", SegmentKind.multiply, -27273042329636L, 1L, 2L, false), new FormulaToken5("x13'", SegmentKind.addSubtract, -27273042329634L, 0L, -27273042329637L, false), new FormulaToken5("x14'", SegmentKind.addSubtract, -27273042329635L, -27273042329637L, 0L, false), new FormulaToken5("dx2'", SegmentKind.multiply, -27273042329616L, 1L, 2L, false), new FormulaToken5("wh12'", SegmentKind.addSubtract, -27273042329610L, 0L, -27273042329640L, false), new FormulaToken5("cadj2'", SegmentKind.addSubtract, -27273042329609L, -27273042329627L, 0L, false), new FormulaToken5("wd13'", SegmentKind.min, -27273042329627L, -27273042329633L, 0L, false), new FormulaToken5("wd28", SegmentKind.addSubtract, 0L, 0L, -27273042329643L, false), new FormulaToken5("wd29'?", SegmentKind.addSubtract, -27273042329609L, -27273042329624L, 0L, false), new FormulaToken5("dy4", SegmentKind.addDivide, -27273042329618L, -27273042329628L, 2L, false), new FormulaToken5("dx3?", SegmentKind.multiply, -27273042329615L, 1L, 2L, false), new FormulaToken5("x3n", SegmentKind.min, -27273042329624L, -27273042329647L, 0L, false), new FormulaToken5("dx30", SegmentKind.addSubtract, -27273042329648L, 0L, -27273042329643L, false), new FormulaToken5("wd31", SegmentKind.addSubtract, 0L, 0L, -27273042329649L, false), new FormulaToken5("dx32", SegmentKind.addSubtract, -27273042329655L, 0L, -27273042329643L, false), new FormulaToken5("dx33", SegmentKind.addSubtract, -27273042329643L, -27273042329648L, 0L, false), new FormulaToken5("dx34", SegmentKind.addSubtract, -27273042329655L, 0L, -27273042329648L, false), new FormulaToken5("x2l", SegmentKind.multiply, -27273042329602L, 1L, 2L, true), new FormulaToken5("x2'", SegmentKind.multiply, -27273042329601L, 1L, 4L, true), new FormulaToken5("x3'", SegmentKind.multiply, -27273042329601L, 3L, 4L, true), new FormulaToken5("x2r", SegmentKind.multiply, -27273042329601L, 1L, 2L, true) }, new ArchiveEntry2[] { new ArchiveEntry2(-27273042329641L, -27273042329609L, -27273042329656L), new ArchiveEntry2(-27273042329638L, -27273042329642L, -27273042329656L), new ArchiveEntry2(-27273042329647L, -27273042329609L, -27273042329656L), new ArchiveEntry2(-27273042329646L, -27273042329611L, -27273042329655L), new ArchiveEntry2(-27273042329639L, -27273042329642L, 0L) }, new FontMetricsData[] { new FontMetricsData(false, 27273042316901L, 0L, -27273042329613L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329635L, -27273042329642L), new FontMetricsData(false, 27273042316902L, 0L, -27273042329612L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329638L, -27273042329609L), new FontMetricsData(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316903L, 0L, -27273042329625L, -27273042329610L, -27273042329642L) }, new PathGeometry[] { new PathGeometry(new PathPointType[] { PathPointType.m, PathPointType.l, PathPointType.l, PathPointType.arcTo, PathPointType.arcTo, PathPointType.l, PathPointType.close }, new long[] { -27273042329641L, -27273042329609L, -27273042329639L, -27273042329642L, -27273042329635L, -27273042329642L, -27273042329618L, -27273042329603L, -27273042329651L, -27273042329652L, -27273042329618L, -27273042329603L, -27273042329653L, -27273042329649L, -27273042329638L, -27273042329642L }, 0L, 0L, FillMode2.segments, false, false), new PathGeometry(new PathPointType[] { PathPointType.m, PathPointType.arcTo, PathPointType.l, PathPointType.arcTo, PathPointType.close }, new long[] { -27273042329618L, -27273042329611L, -27273042329618L, -27273042329603L, -27273042329655L, -27273042329655L, -27273042329615L, -27273042329609L, -27273042329618L, -27273042329603L, -27273042329657L, -5400000L }, 0L, 0L, FillMode2.donut, false, false), new PathGeometry(new PathPointType[] { PathPointType.m, PathPointType.arcTo, PathPointType.l, PathPointType.l, PathPointType.l, PathPointType.l, PathPointType.arcTo, PathPointType.l, PathPointType.arcTo, PathPointType.l, PathPointType.arcTo }, new long[] { -27273042329646L, -27273042329645L, -27273042329618L, -27273042329603L, -27273042329653L, -27273042329649L, -27273042329638L, -27273042329642L, -27273042329641L, -27273042329609L, -27273042329639L, -27273042329642L, -27273042329635L, -27273042329642L, -27273042329618L, -27273042329603L, -27273042329651L, -27273042329643L, -27273042329618L, -27273042329611L, -27273042329618L, -27273042329603L, -27273042329655L, -27273042329655L, -27273042329615L, -27273042329609L, -27273042329618L, -27273042329603L, -27273042329657L, -5400000L }, 0L, 0L, FillMode2.flowChart, true, false) }, new SegmentBounds(-27273042329608L, -27273042329609L), new SegmentBounds(-27273042329610L, -27273042329611L));
		// Called with RenderFlags.None after construction and before BuildPaths, so the geometry
		// is configured before any path is produced.
		presetGeometry.Kind(RenderFlags.None);
		// The rectangle combines the renderer's original position with the shape's current width
		// and height from GetBounds.
		float left = this.OriginalLeft;
		float top = this.OriginalTop;
		float single = (this.Shape.GetBounds()).Width;
		float height = (this.Shape.GetBounds()).Height;
		RectangleF rectangleF = new RectangleF(left, top, single, height);
		// The current mode is saved so the closing line can restore it after anti-aliased drawing.
		SmoothingMode smoothingMode = this.Canvas.SmoothingMode();
		this.Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		// One pen is created from the line format and shared by every path in the loop.
		Pen pen = CapRenderer.CreatePen(this.Shape.GetLineFormat());
		GraphicsPath[] paths = presetGeometry.BuildPaths(rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
		int num3 = paths.Length;
		// With no paths there is nothing to fill, stroke or label, and the method returns
		// immediately.
		if (num3 == 0)
		{
			return;
		}
		int num4 = 0;
		// Paths are painted in array order, so a later path covers any overlap with an earlier
		// one.
		while (num4 < num3)
		{
			if (!this.Shape.GetFill().IsNone())
			{
				// A new brush is made for each path because CreatePathBrush takes the path itself,
				// letting the fill follow that path's extent.
				Brush brush = CapRenderer.CreatePathBrush(this.Shape.GetFill(), paths[num4]);
				this.Canvas.FillPath(brush, paths[num4]);
			}
			// The outline is stroked after the fill so it stays visible on top of it. A line
			// format of none skips the stroke even though the pen was already created.
			if (!this.Shape.GetLineFormat().IsNone())
			{
				this.Canvas.DrawPath(pen, paths[num4]);
			}
			num4++;
		}
		// Drawn before the smoothing mode is restored, so the label is also rendered anti-aliased.
		base.DrawLabel();
		this.Canvas.SetSmoothingMode(smoothingMode);
	}
}
