/*
 * Draws one preset shape whose outline comes from a formula-driven geometry description, and flips
 * it horizontally when the shape asks for it. The constructor sets the mirror transform on the
 * canvas once, so the later DrawShape call and its label drawing both happen in the flipped space.
 * DrawShape reads one adjustment value, builds the geometry from fixed formula and path tables,
 * turns it into paths for the shape's rectangle and fills and strokes only the second path. It
 * switches the canvas to anti-aliasing while drawing and restores the earlier smoothing mode after
 * the label is drawn.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal class MergeRenderer : ShapeRenderer7
{
	internal MergeRenderer(Canvas canvas, float left, float top, ShapeStyle5 style) : base(canvas, left, top, style)
	{
		// Flip mode 4 is the only case handled here; the matrix maps x to width − x, so a point at
		// x = 10 on a 100-wide frame lands at 90, with y unchanged.
		if (Shape.FlipMode == 4)
		{
			Matrix matrix = new Matrix(-1f, 0f, 0f, 1f, Shape.GetFrame().Width, 0f);
			Canvas.MultiplyTransform(matrix);
			matrix.Dispose();
		}
	}

	internal override void DrawShape()
	{
		// Default adjustment used when the shape carries no adjustment values; only the first
		// value, converted to a 64-bit integer, replaces it.
		long adjustment = 8333L;
		if (Shape.Adjustments != null && Shape.Adjustments.Values.Count > 0)
		{
			adjustment = Convert.ToInt64(Shape.Adjustments.Values[0]);
		}
		// The geometry receives the adjustment under the name used by every formula token, so the
		// tokens, entries and both path descriptions below are evaluated against that one value.
		PresetGeometry geometry = new PresetGeometry(new NamedValue[1]
		{
			new NamedValue("pathLst", adjustment)
		}, new FormulaToken5[12]
		{
			new FormulaToken5("pathLst", SegmentKind.MultiplyDivide, 50000L, -27273042329603L, -27273042329604L, false),
			new FormulaToken5("pathLst", SegmentKind.Pin, 0L, 27273042316901L, -27273042329612L, false),
			new FormulaToken5("pathLst", SegmentKind.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false),
			new FormulaToken5("pathLst", SegmentKind.AddSubtract, -27273042329611L, 0L, -27273042329614L, false),
			new FormulaToken5("pathLst", SegmentKind.Cos, -27273042329602L, 2700000L, 0L, false),
			new FormulaToken5("pathLst", SegmentKind.Sin, -27273042329614L, 2700000L, 0L, false),
			new FormulaToken5("pathLst", SegmentKind.AddSubtract, -27273042329610L, 0L, -27273042329616L, false),
			new FormulaToken5("pathLst", SegmentKind.AddSubtract, -27273042329614L, 0L, -27273042329617L, false),
			new FormulaToken5("pathLst", SegmentKind.AddSubtract, -27273042329611L, -27273042329617L, -27273042329614L, false),
			new FormulaToken5("pathLst", SegmentKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
			new FormulaToken5("pathLst", SegmentKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
			new FormulaToken5("pathLst", SegmentKind.MultiplyDivide, -27273042329601L, 3L, 4L, true)
		}, new ArchiveEntry2[3]
		{
			new ArchiveEntry2(-27273042329610L, -27273042329609L, -27273042329621L),
			new ArchiveEntry2(-27273042329608L, -27273042329607L, -27273042329622L),
			new ArchiveEntry2(-27273042329610L, -27273042329611L, -27273042329623L)
		}, new FontMetricsData[1]
		{
			new FontMetricsData(false, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, 27273042316901L, 0L, -27273042329612L, -27273042329608L, -27273042329614L)
		}, new PathGeometry[2]
		{
			new PathGeometry(new PathPointType[5]
			{
				PathPointType.b,
				PathPointType.d,
				PathPointType.c,
				PathPointType.d,
				PathPointType.a
			}, new long[12]
			{
				-27273042329610L, -27273042329611L, -27273042329602L, -27273042329614L, -27273042329621L, -27273042329621L, -27273042329608L, -27273042329614L, -27273042329602L, -27273042329614L,
				-27273042329622L, -27273042329621L
			}, 0L, 0L, FillMode2.Normal, false, false),
			new PathGeometry(new PathPointType[4]
			{
				PathPointType.b,
				PathPointType.d,
				PathPointType.c,
				PathPointType.d
			}, new long[12]
			{
				-27273042329610L, -27273042329611L, -27273042329602L, -27273042329614L, -27273042329621L, -27273042329621L, -27273042329608L, -27273042329614L, -27273042329602L, -27273042329614L,
				-27273042329622L, -27273042329621L
			}, 0L, 0L, FillMode2.None, true, true)
		}, new SegmentBounds(-27273042329618L, -27273042329619L), new SegmentBounds(-27273042329610L, -27273042329620L));
		geometry.Kind(RenderFlags.None);
		// The current smoothing mode is captured so it can be put back after drawing.
		SmoothingMode graphicsSmoothMode = Canvas.SmoothingMode();
		float x = OriginalLeft;
		float y = OriginalTop;
		float width = Shape.GetBounds().Width;
		float height = Shape.GetBounds().Height;
		// The rectangle uses the renderer's original left and top with the shape's bounds size, so
		// the paths are built in the same coordinate space the constructor's flip applies to.
		RectangleF rect = new RectangleF(x, y, width, height);
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		Pen pen = CapRenderer.CreatePen(Shape.GetLine());
		// One path is built per path description, in the same order.
		GraphicsPath[] array = geometry.BuildPaths(rect.X, rect.Y, rect.Width, rect.Height);
		if (array.Length == 0)
		{
			return;
		}
		// The brush is built against the second path even when the fill is empty, because the path
		// it receives sets the brush's extent.
		Brush brush = CapRenderer.CreatePathBrush(Shape.GetFill(), array[1]);
		if (!Shape.GetFill().IsNoFill())
		{
			Canvas.FillPath(brush, array[1]);
		}
		if (!Shape.GetLine().IsNoLine())
		{
			Canvas.DrawPath(pen, array[1]);
		}
		// The label is drawn before the smoothing mode is restored, so it is also anti-aliased and
		// flipped.
		base.DrawLabel();
		Canvas.SetSmoothingMode(graphicsSmoothMode);
	}
}
