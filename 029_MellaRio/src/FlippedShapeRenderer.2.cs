/*
 * Draws a shape from a fixed table of formulas and path commands, optionally mirrored left to
 * right. The constructor may hand Target a horizontal flip matrix sized to the shape's draw
 * bounds. The render method reads one adjust value and builds a geometry model from it. It lays
 * the model out in the shape's offset rectangle and hands a brush and a pen with the second
 * resulting path to Target under anti-aliasing. Then it draws the base content.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

internal class FlippedShapeRenderer : ShapeRenderer3
{
    internal FlippedShapeRenderer(Canvas context, float x, float y, LayoutItem item)
	: base(context, x, y, item)
	{
		// Only aoop values 1 and 4 build the flip; any other value leaves Target untouched here.
		if (Shape.aoop == 1 || Shape.aoop == 4)
		{
			// The matrix maps x to Width - x and keeps y: with a draw width of 100, x = 0 goes to
			// 100 and x = 30 goes to 70.
			Matrix matrix = new Matrix(-1f, 0f, 0f, 1f, Shape.ResolveDrawBounds().Width, 0f);
			Target.__n6b86b273ff34fce19d6b804e(matrix);
			matrix.Dispose();
		}
	}
	internal override void __n5feceb66ffc86f38d952786c()
	{
		long adjustValue = 0L;
		// The adjust value is the first kqt entry when placement exists and kqt is non-empty; a
		// null placement or an empty list both fall back to 8333.
		if (Shape.placement != null)
		{
			if (Shape.placement.kqt.Count > 0)
			{
				// Convert.ToInt64 throws if the entry cannot be converted to a long.
				adjustValue = Convert.ToInt64(Shape.placement.kqt[0]);
			}
			else
			{
				adjustValue = 8333L;
			}
		}
		else
		{
			adjustValue = 8333L;
		}
		// The adjust value is the model's only named input.
		NamedValue[] values = new NamedValue[]
		{
			new NamedValue(string.Empty, adjustValue)
		};
		// The order of these twelve tokens matters, since the entries, records, paths and spans
		// below reuse the same long codes as operands.
		FormulaToken4[] formulas = new FormulaToken4[]
		{
			new FormulaToken4(string.Empty, ShapeKind3.MultiplyDivide, 50000L, -27273042329603L, -27273042329604L, false),
			new FormulaToken4(string.Empty, ShapeKind3.Pin, 0L, 27273042316901L, -27273042329612L, false),
			new FormulaToken4(string.Empty, ShapeKind3.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false),
			new FormulaToken4(string.Empty, ShapeKind3.AddSubtract, -27273042329611L, 0L, -27273042329614L, false),
			new FormulaToken4(string.Empty, ShapeKind3.Cos, -27273042329602L, 2700000L, 0L, false),
			new FormulaToken4(string.Empty, ShapeKind3.Sin, -27273042329614L, 2700000L, 0L, false),
			new FormulaToken4(string.Empty, ShapeKind3.AddSubtract, -27273042329608L, -27273042329616L, 0L, false),
			new FormulaToken4(string.Empty, ShapeKind3.AddSubtract, -27273042329614L, 0L, -27273042329617L, false),
			new FormulaToken4(string.Empty, ShapeKind3.AddSubtract, -27273042329611L, -27273042329617L, -27273042329614L, false),
			new FormulaToken4(string.Empty, ShapeKind3.MultiplyDivide, -27273042329601L, 1L, 4L, true),
			new FormulaToken4(string.Empty, ShapeKind3.MultiplyDivide, -27273042329601L, 3L, 4L, true),
			new FormulaToken4(string.Empty, ShapeKind3.MultiplyDivide, -27273042329601L, 1L, 2L, true)
		};
		ShapeEntry[] entries = new ShapeEntry[]
		{
			new ShapeEntry(-27273042329608L, -27273042329609L, -27273042329621L),
			new ShapeEntry(-27273042329608L, -27273042329611L, -27273042329622L),
			new ShapeEntry(-27273042329610L, -27273042329607L, -27273042329623L)
		};
		LayoutRecord[] records = new LayoutRecord[]
		{
			new LayoutRecord(false, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, 27273042316901L, 0L, -27273042329612L, -27273042329610L, -27273042329614L)
		};
		AxisRecord[] axes = new AxisRecord[2];
		// First path: move, arc, line, arc, then close, with FillMode2.Normal.
		axes[0] = new AxisRecord(new PointKind[]
		{
			PointKind.MoveTo,
			PointKind.ArcTo,
			PointKind.LineTo,
			PointKind.ArcTo,
			PointKind.Close
		}, new long[]
		{
			-27273042329608L,
			-27273042329609L,
			-27273042329602L,
			-27273042329614L,
			-27273042329622L,
			-27273042329621L,
			-27273042329610L,
			-27273042329615L,
			-27273042329602L,
			-27273042329614L,
			0L,
			-27273042329621L
		}, 0L, 0L, FillMode2.Normal, false, false);
		// Second path repeats the same coordinates without Close, with FillMode2.None and both
		// flags true; it is the one drawn below.
		axes[1] = new AxisRecord(new PointKind[]
		{
			PointKind.MoveTo,
			PointKind.ArcTo,
			PointKind.LineTo,
			PointKind.ArcTo
		}, new long[]
		{
			-27273042329608L,
			-27273042329609L,
			-27273042329602L,
			-27273042329614L,
			-27273042329622L,
			-27273042329621L,
			-27273042329610L,
			-27273042329615L,
			-27273042329602L,
			-27273042329614L,
			0L,
			-27273042329621L
		}, 0L, 0L, FillMode2.None, true, true);
		ChartModel chartModel = new ChartModel(values, formulas, entries, records, axes, new Span(-27273042329608L, -27273042329619L), new Span(-27273042329618L, -27273042329620L));
		// ayie is called twice: first with the layout mode, then with the target rectangle to
		// produce the paths.
		chartModel.ayie(ChartLayoutMode.Default);
		float startX = StartX;
		float startY = StartY;
		float width = Shape.OffsetBounds().Width;
		float height = Shape.OffsetBounds().Height;
		RectangleF rectangleF = new RectangleF(startX, startY, width, height);
		// The current smoothing mode is saved so it can be put back after drawing.
		SmoothingMode smoothingMode = Target.__nb17ef6d19c7a5b1ee83b907c();
		Target.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		Pen pen = GeometryHelper3.mxo(Shape.PaddingCalc());
		GraphicsPath[] paths = chartModel.ayie(rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
		int pathCount = paths.Length;
		// With no paths, nothing is drawn and the method leaves early.
		if (pathCount == 0)
		{
			return;
		}
		// The brush and both Target calls below use paths[1], the second path.
		Brush brush = GeometryHelper3.mxo(Shape.LayoutHandler(), paths[1]);
		// The brush call is skipped when abqf() is true, and the pen call is skipped when aiey()
		// is true.
		if (!Shape.LayoutHandler().abqf())
		{
			Target.__n5feceb66ffc86f38d952786c(brush, paths[1]);
		}
		if (!Shape.PaddingCalc().aiey())
		{
			Target.__n5feceb66ffc86f38d952786c(pen, paths[1]);
		}
		// Base content is drawn after the shape, still with anti-aliasing on, and only then is the
		// saved mode restored.
		base.RenderContent();
		Target.__n5feceb66ffc86f38d952786c(smoothingMode);
	}
}
