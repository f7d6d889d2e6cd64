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
				adjust1 = Convert.ToInt64(Shape.placement.Adjustments[0]);
				adjust2 = Convert.ToInt64(Shape.placement.Adjustments[1]);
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

		FormulaToken4[] formulas = new FormulaToken4[4];
		formulas[0] = new FormulaToken4("", ShapeKind3.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false);
		formulas[1] = new FormulaToken4("", ShapeKind3.AddDivide, -27273042329612L, -27273042329610L, 2L, false);
		formulas[2] = new FormulaToken4("", ShapeKind3.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false);
		formulas[3] = new FormulaToken4("", ShapeKind3.AddDivide, -27273042329609L, -27273042329614L, 2L, false);

		LayoutRecord[] handles = new LayoutRecord[2];
		handles[0] = new LayoutRecord(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329615L);
		handles[1] = new LayoutRecord(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, -2147483647L, 2147483647L, -27273042329613L, -27273042329614L);

		AxisRecord[] outlines = new AxisRecord[1];
		PointKind[] kinds = new PointKind[5];
		kinds[0] = PointKind.MoveTo;
		kinds[1] = PointKind.LineTo;
		kinds[2] = PointKind.LineTo;
		kinds[3] = PointKind.LineTo;
		kinds[4] = PointKind.LineTo;
		outlines[0] = new AxisRecord(kinds, new long[] { -27273042329608L, -27273042329609L, -27273042329612L, -27273042329609L, -27273042329612L, -27273042329614L, -27273042329610L, -27273042329614L, -27273042329610L, -27273042329611L }, 0L, 0L, FillMode2.Normal, true, true);

		ChartModel shape = new ChartModel(values, formulas, null, handles, outlines, new Span(-27273042329608L, -27273042329609L), new Span(-27273042329610L, -27273042329611L));
		shape.Layout(ChartLayoutMode.Normal);

		if (Shape.isAnchored || Shape.isEdited)
		{
			offsetX = StartX;
			offsetY = StartY;
		}
		else
		{
			offsetX = -Shape.Bounds().X;
			offsetY = -Shape.Bounds().Y;
		}

		RectangleF rect = new RectangleF(offsetX, offsetY, Shape.OffsetBounds().Width, Shape.OffsetBounds().Height);		
		SmoothingMode oldMode = Target.SmoothingMode();
		Target.SetSmoothingMode(SmoothingMode.AntiAlias);

		GraphicsPath shapeSpace = new GraphicsPath();
		shapeSpace.AddRectangle(rect);
		GeometryHelper3.FillPath(Shape.LayoutHandler(), shapeSpace);
		Pen pen = GeometryHelper3.CreatePen(Shape.PaddingCalc());

		GraphicsPath[] paths = shape.CreatePaths(rect.X, rect.Y, rect.Width, rect.Height);
		int length = paths.Length;
		if (length == 0)
		{
			return;
		}
		for (int i = 0; i < length; ++i)
		{
			if (!Shape.PaddingCalc().IsEmpty())
			{
				Target.DrawPath(pen, paths[i]);
			}
		}
		base.RenderContent();
		Target.SetSmoothingMode(oldMode);
	}
}
