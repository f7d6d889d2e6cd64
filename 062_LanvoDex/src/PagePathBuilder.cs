// A page-tree visitor that builds a GDI+ path from a shape's figures (024 PdfPageRenderer turns a group's clip into its bounds through it), written from its caller and 062 GraphicsPathVisitor.cs (the same visitor over the 062 path elements).
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PagePathBuilder : ExportState
{
    private GraphicsPath path;

    public GraphicsPath Path()
    {
        return path;
    }

    public override void Visit(LineShape shape)
    {
        path = new GraphicsPath(shape.FillMode());
    }

    public override void Visit(PdfPath2 figure)
    {
        path.StartFigure();
    }

    public override void Leave(PdfPath2 figure)
    {
        if (figure.IsClosed())
        {
            path.CloseFigure();
        }
    }

    public override void Visit(PointPath points)
    {
        PointF[] array = points.Points.ToArray(typeof(PointF)) as PointF[];
        path.AddLines(array);
    }

    public override void Visit(BezierPointList curves)
    {
        foreach (BezierPoint curve in curves.Items)
        {
            path.AddBezier(curve.GetTopLeft(), curve.GetTopRight(), curve.GetBottomLeft(), curve.GetBottomRight());
        }
    }

    public override void Visit(BezierSegment segment)
    {
        BezierSegment2 curve = segment.Curve();
        path.AddBezier(curve.StartPoint(), curve.FirstControl(), curve.SecondControl(), curve.EndPoint());
    }
}
