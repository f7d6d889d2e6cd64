/*
 * Draws one preset-geometry shape onto a canvas. The constructor first mirrors the canvas
 * transform according to the shape's FlipMode. DrawShape then assembles a PresetGeometry from a
 * single adjustment value, a formula table, coordinate entries, one metrics record and one path
 * description. It asks that geometry for GraphicsPath objects sized to the shape's offset bounds,
 * then fills and outlines each path with anti-aliasing on. Finally it hands over to the base class
 * for the content. The transform set in the constructor applies to everything DrawShape paints, so
 * the object must be constructed before it draws.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

internal class ChartElement2 : ShapeRenderer3
{
	/// <summary>
	/// FlipMode 2, 3 and 4 each compose a reflection about the resolved draw bounds into the canvas
	/// transform; any other value leaves the transform as it is.
	/// </summary>
	internal ChartElement2(Canvas target, float startX, float startY, LayoutItem shape)
		: base(target, startX, startY, shape)
	{
		switch (Shape.FlipMode)
		{
		case 2:
		{
			// Vertical mirror: (x, y) becomes (x, H − y) with H the draw-bounds height, so with H
			// = 50 a point at y = 10 lands at y = 40.
			Matrix matrix = new Matrix(1f, 0f, 0f, -1f, 0f, Shape.ResolveDrawBounds().Height);
			Target.MultiplyTransform(matrix);
			matrix.Dispose();
			break;
		}
		case 3:
		{
			// Mirrors both axes: (x, y) becomes (W − x, H − y), using the draw-bounds width and
			// height.
			Matrix matrix = new Matrix(-1f, 0f, 0f, -1f, Shape.ResolveDrawBounds().Width, Shape.ResolveDrawBounds().Height);
			Target.MultiplyTransform(matrix);
			matrix.Dispose();
			break;
		}
		case 4:
		{
			// Horizontal mirror only: (x, y) becomes (W − x, y).
			Matrix matrix = new Matrix(-1f, 0f, 0f, 1f, Shape.ResolveDrawBounds().Width, 0f);
			Target.MultiplyTransform(matrix);
			matrix.Dispose();
			break;
		}
		}
	}

	internal override void DrawShape()
	{
		long cornerCurvature = 0L;
		// The first adjustment value, converted to a long, drives the geometry; with no placement
		// or an empty adjustment list the value 100000 is used instead. Convert.ToInt64 throws if
		// the stored value cannot be converted.
		if (Shape.placement != null && Shape.placement.Adjustments.Count > 0)
		{
			cornerCurvature = Convert.ToInt64(Shape.placement.Adjustments[0]);
		}
		else
		{
			cornerCurvature = 100000L;
		}
		NamedValue[] adjustValues = new NamedValue[]
		{
			new NamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17), cornerCurvature)
		};
		// The formula entries are built in a fixed order and passed unchanged to PresetGeometry
		// together with the adjustment above.
		FormulaToken5[] formulas = new FormulaToken5[]
		{
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17), SegmentKind.Pin, 0L, 27273042316901L, 200000L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17), SegmentKind.SquareRoot, 2L, 0L, 0L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17), SegmentKind.MultiplyDivide, -27273042329630L, -27273042329613L, 1L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17), SegmentKind.MultiplyDivide, -27273042329631L, -27273042329613L, 1L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17), SegmentKind.MultiplyDivide, -27273042329614L, -27273042329612L, 100000L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17), SegmentKind.MultiplyDivide, -27273042329615L, -27273042329612L, 100000L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17), SegmentKind.Cosine, -27273042329616L, 2700000L, 0L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17), SegmentKind.Sine, -27273042329617L, 2700000L, 0L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17), SegmentKind.AddSubtract, -27273042329606L, -27273042329618L, 0L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17), SegmentKind.AddSubtract, -27273042329607L, 0L, -27273042329619L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17), SegmentKind.AddDivide, -27273042329606L, -27273042329620L, 2L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17), SegmentKind.AddDivide, -27273042329607L, -27273042329621L, 2L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17), SegmentKind.Cosine, -27273042329630L, 2700000L, 0L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17), SegmentKind.Sine, -27273042329631L, 2700000L, 0L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17), SegmentKind.AddSubtract, -27273042329606L, 0L, -27273042329624L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17), SegmentKind.AddSubtract, -27273042329606L, -27273042329624L, 0L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17), SegmentKind.AddSubtract, -27273042329607L, 0L, -27273042329625L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17), SegmentKind.AddSubtract, -27273042329607L, -27273042329625L, 0L, false),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17), SegmentKind.MultiplyDivide, -27273042329602L, 1L, 2L, true),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17), SegmentKind.MultiplyDivide, -27273042329603L, 1L, 2L, true),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17), SegmentKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17), SegmentKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
			new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17), SegmentKind.MultiplyDivide, -27273042329601L, 3L, 4L, true)
		};
		ArchiveEntry2[] entries = new ArchiveEntry2[]
		{
			new ArchiveEntry2(-27273042329610L, -27273042329607L, 0L),
			new ArchiveEntry2(-27273042329627L, -27273042329629L, -27273042329632L),
			new ArchiveEntry2(-27273042329606L, -27273042329611L, -27273042329632L),
			new ArchiveEntry2(-27273042329626L, -27273042329629L, -27273042329632L),
			new ArchiveEntry2(-27273042329608L, -27273042329607L, -27273042329633L),
			new ArchiveEntry2(-27273042329626L, -27273042329628L, -27273042329634L),
			new ArchiveEntry2(-27273042329606L, -27273042329609L, -27273042329634L),
			new ArchiveEntry2(-27273042329620L, -27273042329621L, -27273042329634L)
		};
		FontMetricsData[] records = new FontMetricsData[]
		{
			new FontMetricsData(false, 27273042316901L, 0L, 200000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329620L, -27273042329609L)
		};
		// The path starts with a move and continues with arc and quadratic Bézier steps; the long
		// array passed with these kinds to PathGeometry supplies their values.
		PathPointType[] pointKinds = new PathPointType[7];
		pointKinds[0] = PathPointType.MoveTo;
		pointKinds[1] = PathPointType.ArcTo;
		pointKinds[2] = PathPointType.QuadBezierTo;
		pointKinds[3] = PathPointType.QuadBezierTo;
		pointKinds[4] = PathPointType.ArcTo;
		pointKinds[5] = PathPointType.ArcTo;
		PathGeometry[] pathRecords = new PathGeometry[]
		{
			new PathGeometry(pointKinds, new long[]
			{
				-27273042329608L,
				-27273042329607L,
				-27273042329630L,
				-27273042329631L,
				-27273042329633L,
				-27273042329632L,
				-27273042329622L,
				-27273042329609L,
				-27273042329620L,
				-27273042329621L,
				-27273042329610L,
				-27273042329623L,
				-27273042329610L,
				-27273042329607L,
				-27273042329630L,
				-27273042329631L,
				0L,
				-27273042329632L,
				-27273042329630L,
				-27273042329631L,
				-27273042329632L,
				-27273042329632L
			}, 0L, 0L, FillMode2.Normal, true, true)
		};
		// All tables are combined into one PresetGeometry together with two SegmentBounds pairs,
		// and Kind is called with RenderFlags.None before any paths are built.
		PresetGeometry model = new PresetGeometry(adjustValues, formulas, entries, records, pathRecords, new SegmentBounds(-27273042329626L, -27273042329628L), new SegmentBounds(-27273042329627L, -27273042329629L));
		model.Kind(RenderFlags.None);
		float x = StartX;
		float y = StartY;
		// Paths are laid out in a rectangle that starts at the constructor's StartX and StartY and
		// takes its size from OffsetBounds, not from the ResolveDrawBounds used for flipping.
		float width = Shape.OffsetBounds().Width;
		float height = Shape.OffsetBounds().Height;
		RectangleF rectangleF = new RectangleF(x, y, width, height);
		// The current smoothing mode is saved so it can be put back after the shape and its
		// content are drawn with anti-aliasing.
		SmoothingMode smoothingMode = Target.SmoothingMode();
		Target.SetSmoothingMode(SmoothingMode.AntiAlias);
		// One pen, built from the outline settings, strokes every path.
		Pen pen = GeometryHelper3.CreatePen(Shape.PaddingCalc());
		GraphicsPath[] paths = model.BuildPaths(rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
		int count = paths.Length;
		// With no paths, nothing is filled, stroked or drawn as content.
		if (count == 0)
		{
			return;
		}
		for (int i = 0; i < count; i++)
		{
			// Each path is filled only when the fill source is not empty and stroked only when the
			// outline is not empty; a brush is created for each path because CreateBrush receives
			// that path.
			if (!Shape.LayoutHandler().IsEmpty())
			{
				Brush brush = GeometryHelper3.CreateBrush(Shape.LayoutHandler(), paths[i]);
				Target.FillPath(brush, paths[i]);
			}
			if (!Shape.PaddingCalc().IsEmpty())
			{
				Target.DrawPath(pen, paths[i]);
			}
		}
		// The base class draws its content after the geometry, so that content sits on top of the
		// fill and outline.
		base.RenderContent();
		Target.SetSmoothingMode(smoothingMode);
	}
}
