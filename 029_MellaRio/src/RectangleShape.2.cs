using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RectangleShape : ShapeRenderer3
{
    internal RectangleShape(Canvas context, float startX, float startY, LayoutItem item)
        : base(context, startX, startY, item)
    {
    }

    internal override void Render()
    {
        long adjust1;
        long adjust2;
        if (Shape.placement != null)
        {
            if (Shape.placement.AdjustValues.Count <= 0)
            {
                adjust1 = 50000L;
                adjust2 = 50000L;
            }
            else
            {
                adjust1 = Convert.ToInt64(Shape.placement.AdjustValues[0]);
                adjust2 = Convert.ToInt64(Shape.placement.AdjustValues[1]);
            }
        }
        else
        {
            adjust1 = 50000L;
            adjust2 = 50000L;
        }
        NamedValue[] adjustableArray = new NamedValue[2]
        {
            new NamedValue("", adjust1),
            new NamedValue("", adjust2)
        };
        FormulaToken4[] gdsArray = new FormulaToken4[10]
        {
            new FormulaToken4("", ShapeKind3.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false),
            new FormulaToken4("", ShapeKind3.AddDivide, -27273042329608L, -27273042329612L, 2L, false),
            new FormulaToken4("", ShapeKind3.AddDivide, -27273042329610L, -27273042329612L, 2L, false),
            new FormulaToken4("", ShapeKind3.AddDivide, -27273042329612L, -27273042329614L, 2L, false),
            new FormulaToken4("", ShapeKind3.AddDivide, -27273042329614L, -27273042329610L, 2L, false),
            new FormulaToken4("", ShapeKind3.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false),
            new FormulaToken4("", ShapeKind3.AddDivide, -27273042329609L, -27273042329617L, 2L, false),
            new FormulaToken4("", ShapeKind3.AddDivide, -27273042329609L, -27273042329618L, 2L, false),
            new FormulaToken4("", ShapeKind3.AddDivide, -27273042329618L, -27273042329617L, 2L, false),
            new FormulaToken4("", ShapeKind3.AddDivide, -27273042329611L, -27273042329617L, 2L, false)
        };
        LayoutRecord[] connectionSites = new LayoutRecord[2]
        {
            new LayoutRecord(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329618L),
            new LayoutRecord(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, -2147483647L, 2147483647L, -27273042329614L, -27273042329617L)
        };
        AxisRecord[] pathList = new AxisRecord[1];
        PointKind[] commands = new PointKind[4]
        {
            PointKind.MoveTo,
            PointKind.CubicBezierTo,
            PointKind.CubicBezierTo,
            PointKind.CubicBezierTo
        };
        long[] points = new long[20]
        {
            -27273042329608L, -27273042329609L, -27273042329613L, -27273042329609L, -27273042329612L, -27273042329619L, -27273042329612L, -27273042329618L, -27273042329612L, -27273042329620L,
            -27273042329615L, -27273042329617L, -27273042329614L, -27273042329617L, -27273042329616L, -27273042329617L, -27273042329610L, -27273042329621L, -27273042329610L, -27273042329611L
        };
        pathList[0] = new AxisRecord(commands, points, 0L, 0L, FillMode2.Normal, true, true);
        ChartModel templateGeometry = new ChartModel(adjustableArray, gdsArray, null, connectionSites, pathList, new Span(-27273042329608L, -27273042329609L), new Span(-27273042329610L, -27273042329611L));
        templateGeometry.SetLayoutMode(ChartLayoutMode.Default);
        float locX = StartX;
        float locY = StartY;
        RectangleF taskPaneRectangle = Shape.OffsetBounds();
        float width = taskPaneRectangle.Width;
        RectangleF taskPaneRectangle2 = Shape.OffsetBounds();
        float height = taskPaneRectangle2.Height;
        RectangleF rectangleF = new RectangleF(locX, locY, width, height);
        SmoothingMode smoothingMode = Target.SmoothingMode();
        Target.SetSmoothingMode(SmoothingMode.AntiAlias);
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(rectangleF);
        GeometryHelper3.ApplyFill(Shape.LayoutHandler(), path);
        Pen pen = GeometryHelper3.CreatePen(Shape.PaddingCalc());
        GraphicsPath[] paths = templateGeometry.CreatePaths(rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
        int pathCount = paths.Length;
        if (pathCount == 0)
        {
            return;
        }
        for (int i = 0; i < pathCount; i++)
        {
            if (!Shape.PaddingCalc().HasNoLine())
            {
                Target.DrawPath(pen, paths[i]);
            }
        }
        base.RenderContent();
        Target.SetSmoothingMode(smoothingMode);
    }
}
