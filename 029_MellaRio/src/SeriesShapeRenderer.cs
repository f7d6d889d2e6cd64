/*
 * Draws a shape from a preset geometry description. DrawShape gathers three adjustment values and
 * passes them, with fixed tables of formula tokens, ArchiveEntry2 and FontMetricsData entries,
 * path definitions and two SegmentBounds, into a new PresetGeometry. That object then builds
 * GraphicsPaths for the shape's box at OriginalLeft and OriginalTop. Each path is filled and
 * stroked in turn, and the label is drawn last. The geometry is rebuilt on every call.
 */
using System;
using System.CodeDom.Compiler;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SeriesShapeRenderer : ShapeRenderer7
{
	internal SeriesShapeRenderer(Canvas canvas, float left, float top, ShapeStyle5 shape)
		: base(canvas, left, top, shape)
	{
	}

	internal override void DrawShape()
	{
		// Every branch below overwrites these zeros, so zero never reaches the geometry.
		long adjust1 = 0L;
		long adjust2 = 0L;
		long adjust3 = 0L;
		// Missing slots are filled one by one. A list with one value keeps it and uses 50000 and
		// 25000 for the other two; a list with two uses 25000 for the third. Values after the
		// third are ignored. Convert.ToInt64 throws for a value it cannot convert.
		if (Shape.Adjustments != null && Shape.Adjustments.Values.Count > 0)
		{
			adjust1 = System.Convert.ToInt64(Shape.Adjustments.Values[0]);
			adjust2 = Shape.Adjustments.Values.Count > 1 ? System.Convert.ToInt64(Shape.Adjustments.Values[1]) : 50000L;
			adjust3 = Shape.Adjustments.Values.Count > 2 ? System.Convert.ToInt64(Shape.Adjustments.Values[2]) : 25000L;
		}
		else
		{
			// With no adjustment list, all three slots take the same defaults: 25000, 50000 and
			// 25000.
			adjust1 = 25000L;
			adjust2 = 50000L;
			adjust3 = 25000L;
		}
		// In each PathGeometry the operand array follows the command list: two operands per MoveTo
		// or LineTo, four per ArcTo, none for Close. That gives 16 operands for 7 commands, 12 for
		// 5 and 30 for 11, so changing a command list means changing its operand array to match.
		// The third path reuses the second path's twelve operands and then the first path's
		// opening ten. It has no Close command and uses FillMode2.None. The last five formula
		// tokens pass an extra true argument.
		PresetGeometry presetGeometry = new PresetGeometry(new NamedValue[3]
		{
			new NamedValue("", adjust1),
			new NamedValue("", adjust2),
			new NamedValue("", adjust3)
		}, new FormulaToken5[45]
		{
			new FormulaToken5("", SegmentKind.MultiplyDivide, 50000L, -27273042329603L, -27273042329604L),
			new FormulaToken5("", SegmentKind.Pin, 0L, 27273042316902L, -27273042329612L),
			new FormulaToken5("", SegmentKind.Pin, 0L, 27273042316901L, -27273042329613L),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329604L, -27273042329614L, 100000L),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L),
			new FormulaToken5("", SegmentKind.AddDivide, -27273042329615L, -27273042329616L, 4L),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329652L, 0L, -27273042329617L),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329618L, 2L, 1L),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329619L, -27273042329619L, 1L),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329615L, -27273042329615L, 1L),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329620L, 0L, -27273042329621L),
			new FormulaToken5("", SegmentKind.Sqrt, -27273042329622L, 0L, 0L),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329623L, -27273042329602L, -27273042329619L),
			new FormulaToken5("", SegmentKind.MultiplyDivide, 100000L, -27273042329624L, -27273042329604L),
			new FormulaToken5("", SegmentKind.Pin, 0L, 27273042316903L, -27273042329625L),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329604L, -27273042329626L, 100000L),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329618L, -27273042329615L, 0L),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329602L, -27273042329602L, 1L),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329627L, -27273042329627L, 1L),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329629L, 0L, -27273042329630L),
			new FormulaToken5("", SegmentKind.Sqrt, -27273042329631L, 0L, 0L),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329632L, -27273042329618L, -27273042329602L),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329618L, -27273042329633L, 0L),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329628L, -27273042329633L, 0L),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329616L, 0L, -27273042329615L),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329636L, 1L, 2L),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329634L, 0L, -27273042329637L),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329635L, -27273042329637L, 0L),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329616L, 1L, 2L),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329611L, 0L, -27273042329640L),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329608L, -27273042329627L, 0L),
			new FormulaToken5("", SegmentKind.ArcTan, -27273042329627L, -27273042329633L, 0L),
			new FormulaToken5("", SegmentKind.AddSubtract, 0L, 0L, -27273042329643L),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329608L, -27273042329624L, 0L),
			new FormulaToken5("", SegmentKind.AddDivide, -27273042329618L, -27273042329628L, 2L),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329615L, 1L, 2L),
			new FormulaToken5("", SegmentKind.ArcTan, -27273042329624L, -27273042329647L, 0L),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329648L, 0L, -27273042329643L),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329643L, -27273042329648L, 0L),
			new FormulaToken5("", SegmentKind.AddSubtract, 0L, 0L, -27273042329648L),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329603L, 1L, 2L, true),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329601L, 1L, 3L, true),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329601L, 3L, 4L, true)
		}, new ArchiveEntry2[5]
		{
			new ArchiveEntry2(-27273042329608L, -27273042329647L, -27273042329653L),
			new ArchiveEntry2(-27273042329642L, -27273042329638L, -27273042329653L),
			new ArchiveEntry2(-27273042329608L, -27273042329641L, -27273042329654L),
			new ArchiveEntry2(-27273042329642L, -27273042329639L, -27273042329655L),
			new ArchiveEntry2(-27273042329610L, -27273042329646L, 0L)
		}, new FontMetricsData[3]
		{
			new FontMetricsData(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, -27273042329613L, -27273042329642L, -27273042329634L),
			new FontMetricsData(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, 0L, -27273042329612L, -27273042329610L, -27273042329638L),
			new FontMetricsData(false, 27273042316903L, 0L, -27273042329625L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329642L, -27273042329611L)
		}, new PathGeometry[3]
		{
			new PathGeometry(new PathPointType[7]
			{
				PathPointType.MoveTo,
				PathPointType.LineTo,
				PathPointType.LineTo,
				PathPointType.ArcTo,
				PathPointType.ArcTo,
				PathPointType.LineTo,
				PathPointType.Close
			}, new long[16]
			{
				-27273042329608L,
				-27273042329641L,
				-27273042329642L,
				-27273042329638L,
				-27273042329642L,
				-27273042329634L,
				-27273042329602L,
				-27273042329618L,
				-27273042329643L,
				-27273042329649L,
				-27273042329602L,
				-27273042329618L,
				-27273042329651L,
				-27273042329650L,
				-27273042329642L,
				-27273042329639L
			}, 0L, 0L, FillMode2.Normal, false, false),
			new PathGeometry(new PathPointType[5]
			{
				PathPointType.MoveTo,
				PathPointType.ArcTo,
				PathPointType.LineTo,
				PathPointType.ArcTo,
				PathPointType.Close
			}, new long[12]
			{
				-27273042329610L,
				-27273042329628L,
				-27273042329602L,
				-27273042329618L,
				0L,
				-5400000L,
				-27273042329608L,
				-27273042329609L,
				-27273042329602L,
				-27273042329618L,
				-27273042329656L,
				-27273042329655L
			}, 0L, 0L, FillMode2.DarkenLess, false, false),
			new PathGeometry(new PathPointType[11]
			{
				PathPointType.MoveTo,
				PathPointType.ArcTo,
				PathPointType.LineTo,
				PathPointType.ArcTo,
				PathPointType.LineTo,
				PathPointType.ArcTo,
				PathPointType.LineTo,
				PathPointType.LineTo,
				PathPointType.LineTo,
				PathPointType.LineTo,
				PathPointType.ArcTo
			}, new long[30]
			{
				-27273042329610L,
				-27273042329628L,
				-27273042329602L,
				-27273042329618L,
				0L,
				-5400000L,
				-27273042329608L,
				-27273042329609L,
				-27273042329602L,
				-27273042329618L,
				-27273042329656L,
				-27273042329655L,
				-27273042329610L,
				-27273042329628L,
				-27273042329602L,
				-27273042329618L,
				0L,
				-27273042329643L,
				-27273042329642L,
				-27273042329639L,
				-27273042329608L,
				-27273042329641L,
				-27273042329642L,
				-27273042329638L,
				-27273042329642L,
				-27273042329634L,
				-27273042329602L,
				-27273042329618L,
				-27273042329643L,
				-27273042329649L
			}, 0L, 0L, FillMode2.None, true, false)
		}, new SegmentBounds(-27273042329608L, -27273042329609L), new SegmentBounds(-27273042329610L, -27273042329611L));
		// Kind(RenderFlags.None) is the only call made on the geometry between its construction
		// and BuildPaths.
		presetGeometry.Kind(RenderFlags.None);
		// The position comes from OriginalLeft and OriginalTop and the size from
		// Shape.GetBounds(). The same box is passed to BuildPaths.
		float left = OriginalLeft;
		float top = OriginalTop;
		float width = Shape.GetBounds().Width;
		float height = Shape.GetBounds().Height;
		RectangleF rectangleF = new RectangleF(left, top, width, height);
		SmoothingMode smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		// One pen from the line settings is shared by all paths, while a new brush is made for
		// each path.
		Pen pen = CapRenderer.CreatePen(Shape.GetLine());
		GraphicsPath[] paths = presetGeometry.BuildPaths(rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
		int count = paths.Length;
		// With no paths the method exits here, so nothing is drawn, not even the label.
		if (count == 0)
		{
			return;
		}
		// Paths are painted in array order, each filled and then stroked. Where paths overlap, a
		// later fill covers the strokes of earlier ones.
		for (int index = 0; index < count; index++)
		{
			if (!Shape.GetFill().IsNoFill())
			{
				// The brush is created from the current path, so the fill is derived separately
				// for each path.
				Brush brush = CapRenderer.CreatePathBrush(Shape.GetFill(), paths[index]);
				Canvas.FillPath(brush, paths[index]);
			}
			// Fill and line are tested separately for each path, so a shape with no fill still
			// gets every path outlined.
			if (!Shape.GetLine().IsNoLine())
			{
				Canvas.DrawPath(pen, paths[index]);
			}
		}
		// The label goes on top of all paths while anti-aliasing is still active, and the saved
		// mode is restored after it.
		base.DrawLabel();
		Canvas.SetSmoothingMode(smoothingMode);
	}
}
