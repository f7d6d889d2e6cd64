/*
 * Draws a preset shape that is described entirely by data tables. Adjustment values, formula
 * tokens, path command lists and bounds go to PresetGeometry, which builds GraphicsPath objects
 * sized to the shape's frame. The constructor first folds a mirror or a 180° turn for the shape's
 * Flip value into the canvas transform, so everything DrawShape draws afterwards is flipped.
 * DrawShape then switches to antialiasing and strokes the built paths from index 2 onward with a
 * pen made from the shape's line. Finally it draws the label and restores the previous smoothing
 * mode.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TransformedShape : ShapeRenderer7
{
	internal TransformedShape(Canvas A_0, float A_1, float A_2, ShapeStyle5 A_3)
		: base(A_0, A_1, A_2, A_3)
	{
		// Matrix(m11, m12, m21, m22, dx, dy) maps (x, y) to (m11·x + m21·y + dx, m12·x + m22·y +
		// dy); Flip values other than 2, 3 and 4 leave the canvas as it is.
		switch (Shape.Flip)
		{
		case 3:
		{
			// Flip 3 negates both axes and shifts back by the bounds, so with bounds 100×50 the
			// point (10, 5) lands at (90, 45).
			Matrix val = new Matrix(-1f, 0f, 0f, -1f, Shape.GetBounds().Width, Shape.GetBounds().Height);
			Canvas.MultiplyTransform(val);
			// Each matrix is disposed as soon as it has been multiplied in.
			val.Dispose();
			break;
		}
		case 2:
		{
			float num = 1f;
			// Flip 2 mirrors only vertically: x is kept (num is 1) and y becomes height − y.
			Matrix val = new Matrix(num, 0f, 0f, -1f, 0f, Shape.GetBounds().Height);
			Canvas.MultiplyTransform(val);
			val.Dispose();
			break;
		}
		case 4:
		{
			// Flip 4 mirrors only horizontally: x becomes width − x and y is kept.
			Matrix val = new Matrix(-1f, 0f, 0f, 1f, Shape.GetBounds().Width, 0f);
			Canvas.MultiplyTransform(val);
			val.Dispose();
			break;
		}
		}
	}

	internal override void DrawShape()
	{
		long num = 0L;
		long num2 = 0L;
		long num3 = 0L;
		// Each missing trailing value falls back to its own default, so a single adjustment of
		// 30000 gives 30000, 50000 and 12500; with no adjustments at all, the values are 25000,
		// 50000 and 12500.
		if (Shape.Adjustments != null && Shape.Adjustments.Values.Count > 0)
		{
			num = Convert.ToInt64(Shape.Adjustments.Values[0]);
			num2 = Shape.Adjustments.Values.Count > 1 ? Convert.ToInt64(Shape.Adjustments.Values[1]) : 50000L;
			num3 = Shape.Adjustments.Values.Count > 2 ? Convert.ToInt64(Shape.Adjustments.Values[2]) : 12500L;
		}
		else
		{
			num = 25000L;
			num2 = 50000L;
			num3 = 12500L;
		}
		// The three values are passed to PresetGeometry in this order and without names.
		NamedValue[] obj = new NamedValue[3]
		{
			new NamedValue("", num),
			new NamedValue("", num2),
			new NamedValue("", num3)
		};
		// There are 57 tokens, each pairing a SegmentKind operation (Pin, AddSubtract,
		// MultiplyDivide, Max or AddDivide) with three long operands. The final flag is true only
		// on the last four tokens. The table goes to PresetGeometry unchanged, so its order is
		// part of the data.
		FormulaToken5[] val5 = new FormulaToken5[57]
		{
			new FormulaToken5("", SegmentKind.Pin, 0L, 27273042316901L, 100000L, false),
			new FormulaToken5("", SegmentKind.Pin, 25000L, 27273042316902L, 75000L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, 100000L, 0L, -27273042329612L, false),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329614L, 1L, 2L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329612L, 0L, -27273042329615L, false),
			new FormulaToken5("", SegmentKind.Max, 0L, -27273042329616L, 0L, false),
			new FormulaToken5("", SegmentKind.Pin, -27273042329617L, 27273042316903L, -27273042329612L, false),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329602L, -27273042329613L, 200000L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329606L, 0L, -27273042329619L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329620L, -27273042329665L, 0L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329610L, 0L, -27273042329621L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329610L, 0L, -27273042329620L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329610L, 0L, -27273042329665L, false),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329603L, -27273042329618L, 100000L, false),
			new FormulaToken5("", SegmentKind.MultiplyDivide, 4L, -27273042329625L, -27273042329602L, false),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329621L, -27273042329621L, -27273042329602L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329621L, 0L, -27273042329627L, false),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329626L, -27273042329628L, 1L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329611L, 0L, -27273042329629L, false),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329621L, 1L, 2L, false),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329626L, -27273042329631L, 1L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329611L, 0L, -27273042329632L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329610L, 0L, -27273042329631L, false),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329603L, -27273042329612L, 100000L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329627L, 0L, -27273042329625L, false),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329620L, -27273042329620L, -27273042329602L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329620L, 0L, -27273042329637L, false),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329626L, -27273042329638L, 1L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329639L, -27273042329636L, 0L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329611L, 0L, -27273042329640L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329625L, -27273042329636L, -27273042329640L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329642L, -27273042329625L, 0L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329643L, -27273042329636L, 0L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329611L, 0L, -27273042329644L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329611L, 0L, -27273042329627L, false),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329625L, 14L, 16L, false),
			new FormulaToken5("", SegmentKind.AddDivide, -27273042329647L, -27273042329646L, 2L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329611L, 0L, -27273042329648L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329639L, -27273042329646L, 0L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329611L, 0L, -27273042329650L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329640L, -27273042329646L, 0L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329611L, 0L, -27273042329652L, false),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329620L, 1L, 2L, false),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329626L, -27273042329654L, 1L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329655L, -27273042329646L, 0L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329611L, 0L, -27273042329656L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329610L, 0L, -27273042329654L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329644L, -27273042329646L, 0L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329611L, 0L, -27273042329659L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329629L, -27273042329636L, 0L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329611L, 0L, -27273042329661L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329627L, -27273042329627L, -27273042329661L, false),
			new FormulaToken5("", SegmentKind.AddSubtract, -27273042329611L, 0L, -27273042329663L, false),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329602L, 1L, 8L, true),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
			new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329601L, 1L, 4L, true)
		};
		// Four entries of three longs each; only the last one has 0 as its third value.
		ArchiveEntry2[] val6 = new ArchiveEntry2[4]
		{
			new ArchiveEntry2(-27273042329606L, -27273042329609L, -27273042329666L),
			new ArchiveEntry2(-27273042329665L, -27273042329649L, -27273042329667L),
			new ArchiveEntry2(-27273042329606L, -27273042329646L, -27273042329668L),
			new ArchiveEntry2(-27273042329624L, -27273042329649L, 0L)
		};
		// In each entry exactly one of the two three-value groups (second to fourth, fifth to
		// seventh) is filled, and the other holds long.MaxValue.
		FontMetricsData[] val7 = new FontMetricsData[3]
		{
			new FontMetricsData(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, 100000L, -27273042329606L, -27273042329646L),
			new FontMetricsData(false, 27273042316902L, 25000L, 100000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329620L, -27273042329609L),
			new FontMetricsData(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316903L, -27273042329617L, -27273042329612L, -27273042329608L, -27273042329625L)
		};
		// The value counts work out to two longs per MoveTo or LineTo and four per ArcTo; for
		// example, the first list has 2 + 7·2 + 6·4 = 40. Keep that balance when commands are
		// edited.
		PathGeometry[] val8 = new PathGeometry[3]
		{
			new PathGeometry(new PathPointType[15]
			{
				PathPointType.MoveTo,
				PathPointType.ArcTo,
				PathPointType.LineTo,
				PathPointType.ArcTo,
				PathPointType.LineTo,
				PathPointType.ArcTo,
				PathPointType.LineTo,
				PathPointType.LineTo,
				PathPointType.ArcTo,
				PathPointType.LineTo,
				PathPointType.ArcTo,
				PathPointType.LineTo,
				PathPointType.ArcTo,
				PathPointType.LineTo,
				PathPointType.Close
			}, new long[40]
			{
				-27273042329608L,
				-27273042329611L,
				-27273042329631L,
				-27273042329633L,
				-27273042329621L,
				-27273042329630L,
				-27273042329620L,
				-27273042329641L,
				-27273042329606L,
				-27273042329645L,
				-27273042329623L,
				-27273042329641L,
				-27273042329622L,
				-27273042329630L,
				-27273042329634L,
				-27273042329633L,
				-27273042329610L,
				-27273042329611L,
				-27273042329624L,
				-27273042329649L,
				-27273042329610L,
				-27273042329627L,
				-27273042329658L,
				-27273042329657L,
				-27273042329623L,
				-27273042329651L,
				-27273042329623L,
				-27273042329653L,
				-27273042329606L,
				-27273042329660L,
				-27273042329620L,
				-27273042329653L,
				-27273042329620L,
				-27273042329651L,
				-27273042329654L,
				-27273042329657L,
				-27273042329608L,
				-27273042329627L,
				-27273042329665L,
				-27273042329649L
			}, 0L, 0L, FillMode2.Normal, false, false),
			new PathGeometry(new PathPointType[8]
			{
				PathPointType.MoveTo,
				PathPointType.LineTo,
				PathPointType.LineTo,
				PathPointType.ArcTo,
				PathPointType.LineTo,
				PathPointType.LineTo,
				PathPointType.ArcTo,
				PathPointType.Close
			}, new long[18]
			{
				-27273042329621L,
				-27273042329662L,
				-27273042329621L,
				-27273042329630L,
				-27273042329620L,
				-27273042329641L,
				-27273042329606L,
				-27273042329645L,
				-27273042329623L,
				-27273042329641L,
				-27273042329622L,
				-27273042329630L,
				-27273042329622L,
				-27273042329662L,
				-27273042329606L,
				-27273042329664L,
				-27273042329621L,
				-27273042329662L
			}, 0L, 0L, FillMode2.DarkenLess, false, false),
			new PathGeometry(new PathPointType[24]
			{
				PathPointType.MoveTo,
				PathPointType.LineTo,
				PathPointType.LineTo,
				PathPointType.ArcTo,
				PathPointType.LineTo,
				PathPointType.ArcTo,
				PathPointType.LineTo,
				PathPointType.ArcTo,
				PathPointType.LineTo,
				PathPointType.LineTo,
				PathPointType.ArcTo,
				PathPointType.LineTo,
				PathPointType.ArcTo,
				PathPointType.LineTo,
				PathPointType.ArcTo,
				PathPointType.Close,
				PathPointType.MoveTo,
				PathPointType.LineTo,
				PathPointType.MoveTo,
				PathPointType.LineTo,
				PathPointType.MoveTo,
				PathPointType.LineTo,
				PathPointType.MoveTo,
				PathPointType.LineTo
			}, new long[58]
			{
				-27273042329608L,
				-27273042329611L,
				-27273042329665L,
				-27273042329649L,
				-27273042329608L,
				-27273042329627L,
				-27273042329654L,
				-27273042329657L,
				-27273042329620L,
				-27273042329651L,
				-27273042329620L,
				-27273042329653L,
				-27273042329606L,
				-27273042329660L,
				-27273042329623L,
				-27273042329653L,
				-27273042329623L,
				-27273042329651L,
				-27273042329658L,
				-27273042329657L,
				-27273042329610L,
				-27273042329627L,
				-27273042329624L,
				-27273042329649L,
				-27273042329610L,
				-27273042329611L,
				-27273042329634L,
				-27273042329633L,
				-27273042329622L,
				-27273042329630L,
				-27273042329623L,
				-27273042329641L,
				-27273042329606L,
				-27273042329645L,
				-27273042329620L,
				-27273042329641L,
				-27273042329621L,
				-27273042329630L,
				-27273042329631L,
				-27273042329633L,
				-27273042329608L,
				-27273042329611L,
				-27273042329620L,
				-27273042329641L,
				-27273042329620L,
				-27273042329651L,
				-27273042329623L,
				-27273042329651L,
				-27273042329623L,
				-27273042329641L,
				-27273042329621L,
				-27273042329662L,
				-27273042329621L,
				-27273042329630L,
				-27273042329622L,
				-27273042329630L,
				-27273042329622L,
				-27273042329662L
			}, 0L, 0L, FillMode2.None, true, false)
		};
		// All the tables and the two SegmentBounds are combined into one geometry; nothing is
		// evaluated until BuildPaths is called.
		PresetGeometry val9 = new PresetGeometry(obj, val5, val6, val7, val8, new SegmentBounds(-27273042329620L, -27273042329653L), new SegmentBounds(-27273042329623L, -27273042329646L));
		val9.Kind(RenderFlags.None);
		// The rectangle takes its position from OriginalLeft and OriginalTop but its size from
		// Frame, so moving Frame alone does not move the drawing.
		float num4 = OriginalLeft;
		float num5 = OriginalTop;
		RectangleF val10 = Shape.Frame;
		float width = val10.Width;
		val10 = Shape.Frame;
		RectangleF val11 = new RectangleF(num4, num5, width, val10.Height);
		// The current smoothing mode is kept so it can be restored after the antialiased drawing.
		SmoothingMode smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		Pen val12 = CapRenderer.CreatePen(Shape.GetLine());
		// The paths are built for the rectangle computed above, so their coordinates already
		// include its offset and size.
		GraphicsPath[] val13 = val9.BuildPaths(val11.X, val11.Y, val11.Width, val11.Height);
		int num6 = val13.Length;
		// With no paths the method returns at once, so neither the outlines nor the label are
		// drawn.
		if (num6 == 0)
		{
			return;
		}
		// Only paths at index 2 and above are stroked. Paths 0 and 1 are built but not drawn here,
		// and with fewer than three paths the loop does nothing while the label is still drawn.
		for (int i = 2; i < num6; i++)
		{
			// The line is checked for each path; when it is empty, no path is stroked.
			if (!Shape.GetLine().IsEmpty())
			{
				Canvas.DrawPath(val12, val13[i]);
			}
		}
		// The label is drawn while antialiasing is still switched on.
		base.DrawLabel();
		// Restoring here puts back the mode read before drawing, so later callers see the canvas's
		// earlier setting.
		Canvas.SetSmoothingMode(smoothingMode);
	}
}
