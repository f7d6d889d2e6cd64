/*
 * Draws a preset shape described entirely by data tables. The tables hold one adjustment, a list
 * of guides, three connection sites, one handle, and two paths with the same commands and points.
 * The constructor mirrors the canvas horizontally for flip values 1 and 4, before any drawing.
 * Draw then builds the preset geometry, fills and strokes the resulting path with anti-aliasing
 * on, calls the base render, and restores the previous smoothing mode.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FlippedShape2 : ShapeBase
{
	internal FlippedShape2(Canvas context, float x, float y, ShapeStyle style) : base(context, x, y, style)
	{
		int flip = ShapeContext.Flip;
		if (flip == 1 || flip == 4)
		{
			// The matrix maps x to frameWidth − x and leaves y unchanged. A point at 10 in a
			// 200-wide frame lands at 190, so later drawing is mirrored within the frame.
			Matrix mirror = new Matrix(-1f, 0f, 0f, 1f, ShapeContext.GetFrame().Width, 0f);
			Canvas.MultiplyTransform(mirror);
			mirror.Dispose();
		}
	}

	internal override void Draw()
	{
		int stringKey = 4;
		long adjustValue;
		// The adjustment defaults to 8333 when no values are supplied. Otherwise only the first
		// value is used.
		if (ShapeContext.Adjustments == null || ShapeContext.Adjustments.Values.Count <= 0)
		{
			adjustValue = 8333L;
		}
		else
		{
			adjustValue = Convert.ToInt64(ShapeContext.Adjustments.Values[0]);
		}
		// Each name in these tables comes from CellsColor.b, called with the empty string and the
		// same key.
		NamedValue[] adjustments = new NamedValue[]
		{
			new NamedValue(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), adjustValue)
		};
		// The large negative operands recur across the guides, connection sites, handle, paths and
		// bounds, so changing one value here means checking every table that uses it.
		FormulaToken5[] guides = new FormulaToken5[]
		{
			new FormulaToken5(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), SegmentKind.MultiplyDivide, 50000L, -27273042329603L, -27273042329604L, false),
			new FormulaToken5(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), SegmentKind.Pin, 0L, 27273042316901L, -27273042329612L, false),
			new FormulaToken5(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), SegmentKind.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false),
			new FormulaToken5(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), SegmentKind.AddSubtract, -27273042329611L, 0L, -27273042329614L, false),
			new FormulaToken5(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), SegmentKind.Cosine, -27273042329602L, 2700000L, 0L, false),
			new FormulaToken5(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), SegmentKind.Sine, -27273042329614L, 2700000L, 0L, false),
			new FormulaToken5(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), SegmentKind.AddSubtract, -27273042329610L, 0L, -27273042329616L, false),
			new FormulaToken5(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), SegmentKind.AddSubtract, -27273042329614L, 0L, -27273042329617L, false),
			new FormulaToken5(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), SegmentKind.AddSubtract, -27273042329611L, -27273042329617L, -27273042329614L, false),
			new FormulaToken5(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), SegmentKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
			new FormulaToken5(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), SegmentKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
			new FormulaToken5(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), SegmentKind.MultiplyDivide, -27273042329601L, 3L, 4L, true)
		};
		ArchiveEntry2[] connectionSites = new ArchiveEntry2[]
		{
			new ArchiveEntry2(-27273042329610L, -27273042329609L, -27273042329621L),
			new ArchiveEntry2(-27273042329608L, -27273042329607L, -27273042329622L),
			new ArchiveEntry2(-27273042329610L, -27273042329611L, -27273042329623L)
		};
		FontMetricsData[] handles = new FontMetricsData[]
		{
			new FontMetricsData(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, -27273042329612L, -27273042329608L, -27273042329614L)
		};
		PathGeometry[] paths = new PathGeometry[2];
		PathPointType[] fillCommands = new PathPointType[5];
		fillCommands[0] = PathPointType.MoveTo;
		fillCommands[1] = PathPointType.ArcTo;
		fillCommands[2] = PathPointType.LineTo;
		fillCommands[3] = PathPointType.ArcTo;
		// The first path is built with FillMode2.Normal and both trailing flags off.
		paths[0] = new PathGeometry(fillCommands, new long[]
		{
			-27273042329610L,
			-27273042329611L,
			-27273042329602L,
			-27273042329614L,
			-27273042329621L,
			-27273042329621L,
			-27273042329608L,
			-27273042329614L,
			-27273042329602L,
			-27273042329614L,
			-27273042329622L,
			-27273042329621L
		}, 0L, 0L, FillMode2.Normal, false, false);
		PathPointType[] strokeCommands = new PathPointType[4];
		strokeCommands[0] = PathPointType.MoveTo;
		strokeCommands[1] = PathPointType.ArcTo;
		strokeCommands[2] = PathPointType.LineTo;
		strokeCommands[3] = PathPointType.ArcTo;
		// The second path reuses the first path's four commands and twelve values. It differs only
		// in FillMode2.None and both trailing flags being on.
		paths[1] = new PathGeometry(strokeCommands, new long[]
		{
			-27273042329610L,
			-27273042329611L,
			-27273042329602L,
			-27273042329614L,
			-27273042329621L,
			-27273042329621L,
			-27273042329608L,
			-27273042329614L,
			-27273042329602L,
			-27273042329614L,
			-27273042329622L,
			-27273042329621L
		}, 0L, 0L, FillMode2.None, true, true);
		PresetGeometry engine = new PresetGeometry(adjustments, guides, connectionSites, handles, paths, new SegmentBounds(-27273042329618L, -27273042329619L), new SegmentBounds(-27273042329610L, -27273042329620L));
		engine.Kind(RenderFlags.None);
		// The geometry is evaluated in a box at the shape offset with the context's width and
		// height. The constructor's mirror transform already applies to it.
		RectangleF bounds = new RectangleF(OffsetX, OffsetY, ShapeContext.GetBounds().Width, ShapeContext.GetBounds().Height);
		SmoothingMode smoothingMode = Canvas.GetSmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		Pen pen = BrushFactory2.CreatePen(ShapeContext.GetLine());
		// No paths means nothing is drawn and the method returns before the base render.
		GraphicsPath[] shapePaths = engine.BuildPaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		if (shapePaths.Length == 0)
		{
			return;
		}
		Brush brush = BrushFactory2.CreateBrush(ShapeContext.GetFill(), shapePaths[1]);
		// Fill and outline are each drawn only when present, and the outline goes after the fill
		// so it stays on top.
		if (!ShapeContext.GetFill().IsEmpty())
		{
			Canvas.FillPath(brush, shapePaths[1]);
		}
		if (!ShapeContext.GetLine().IsNone())
		{
			Canvas.DrawPath(pen, shapePaths[1]);
		}
		base.Render();
		Canvas.SetSmoothingMode(smoothingMode);
	}
}
