/*
 * Strokes a preset geometry built around one adjust value, then draws the label. The geometry gets
 * a named entry holding the adjust value, a multiply-divide formula whose last operand is 100000,
 * one handle entry, and a path of one MoveTo and three LineTo commands over eight coordinate
 * references. Placement, anti-aliasing and stroking then follow the same steps as
 * SimpleShapeRenderer.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SpreadsheetShapeRenderer : ShapeRenderer7
{
	internal SpreadsheetShapeRenderer(Canvas canvas, float x, float y, ShapeStyle5 shape) : base(canvas, x, y, shape)
	{
	}

	internal override void DrawShape()
	{
		int stringKey = 10;
		long adjustment = 0L;
		// A missing or empty adjustment list falls back to 50000. Otherwise, Convert.ToInt64
		// converts the first value and rounds a fractional number to an integer.
		if (this.Shape.Adjustments == null)
		{
			adjustment = 50000L;
		}
		else if (this.Shape.Adjustments.Values.Count <= 0)
		{
			adjustment = 50000L;
		}
		else
		{
			adjustment = Convert.ToInt64(this.Shape.Adjustments.Values[0]);
		}
		NamedValue[] values = new NamedValue[1];
		values[0] = new NamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), adjustment);
		FormulaToken5[] formulas = new FormulaToken5[1];
		formulas[0] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false);
		FontMetricsData[] handles = new FontMetricsData[1];
		handles[0] = new FontMetricsData(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329607L);
		PathGeometry[] paths = new PathGeometry[1];
		paths[0] = new PathGeometry(new PathPointType[] { PathPointType.MoveTo, PathPointType.LineTo, PathPointType.LineTo, PathPointType.LineTo }, new long[] { -27273042329608L, -27273042329609L, -27273042329612L, -27273042329609L, -27273042329612L, -27273042329611L, -27273042329610L, -27273042329611L }, 0L, 0L, FillMode2.Normal, true, true);
		PresetGeometry geometry = new PresetGeometry(values, formulas, null, handles, paths, new SegmentBounds(-27273042329608L, -27273042329609L), new SegmentBounds(-27273042329610L, -27273042329611L));
		geometry.Kind(RenderFlags.None);
		float left = 0f;
		float top = 0f;
		// The placement rule is the same as in SimpleShapeRenderer: the original position for
		// rotatable or rotation-swapping shapes, and the negated bounds origin for all others.
		if (this.Shape.swapOnRotation || this.Shape.isRotatable)
		{
			left = this.OriginalLeft;
			top = this.OriginalTop;
		}
		else
		{
			left = -this.Shape.Bounds().X;
			top = -this.Shape.Bounds().Y;
		}
		RectangleF bounds = new RectangleF(left, top, this.Shape.Bounds().Width, this.Shape.Bounds().Height);
		SmoothingMode smoothingMode = this.Canvas.SmoothingMode();
		this.Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		GraphicsPath rectanglePath = new GraphicsPath();
		rectanglePath.AddRectangle(bounds);
		CapRenderer.CreatePathBrush(this.Shape.GetFill(), rectanglePath);
		Pen pen = CapRenderer.CreatePen(this.Shape.Line());
		GraphicsPath[] outlines = geometry.BuildPaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		int count = outlines.Length;
		// If no paths are built, nothing is stroked and the label is skipped.
		if (count == 0)
		{
			return;
		}
		for (int i = 0; i < count; i++)
		{
			if (!this.Shape.Line().IsNone())
			{
				this.Canvas.DrawPath(pen, outlines[i]);
			}
		}
		base.DrawLabel();
		this.Canvas.SetSmoothingMode(smoothingMode);
	}
}
