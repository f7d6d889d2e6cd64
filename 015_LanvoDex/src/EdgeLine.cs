/*
 * Describes a line A*x + B*y + C = 0 that passes through (Left, Top). On each Draw call, it works
 * out where the line meets the edges of the given width or height. It also sends corner calls for
 * a band between the line and Right or Bottom to a GDI+ path builder. When isDrawVer is set, Draw
 * gives the painter a clone of that path followed by a solid brush in LineColor. Points keeps the
 * end points from the most recent Draw call.
 */
using System;
using System.Drawing;

internal class EdgeLine
{
    //  行解析对象，得到的是描述直线单元的方程
    //  coefficient: A * x + B * y + C = 0
    // A, B, C 称之为 coefficient, A、 B称之为 degreeCoefficient, C 称之为 absoluteValueCoefficient
    protected const float Tolerance = 0.001f;
    protected float Right;
    protected float Bottom;
    protected float Left;
    protected float Top;
    protected float CoefficientA;
    protected float CoefficientB;
    protected Color LineColor;

    protected IGraphicsContext PathBuilder = GlyphRunFactory.CreatePath(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus);
    public PointF[] Points = new PointF[2];

    public IGraphicsContext Path
    {
        get { return PathBuilder; }
    }


    public EdgeLine(float right, float bottom, float left, float top, float a, float b, Color color)
    {
        Right = right;
        Bottom = bottom;
        Left = left;
        Top = top;
        // Any coefficient within 0.001 of zero is stored as exactly 0, so the == 0 tests in Draw
        // send nearly axis-aligned lines to the vertical or horizontal branch.
        if ((Math.Abs(a) < Tolerance))
        {
            CoefficientA = 0;
        }
        else
        {
            CoefficientA = a;
        }
        if ((Math.Abs((float)(b)) < Tolerance))
        {
            CoefficientB = 0;
        }
        else
        {
            CoefficientB = b;
        }
        LineColor = color;
    }

    public virtual void Draw(PathPainter painter, float width, float height, bool isDrawVer)
    {
        float bottomy = 0, topy = 0;

        // B is tested before A, so when both A and B are zero the vertical branch is taken.
        if (CoefficientB == 0)
        {
            // 垂直线：计算需要画取的开始点和结束点
            Points[0] = new PointF(Left, 0);
            Points[1] = new PointF(Left, height);
            PathBuilder.Translate(Left, 0);
            PathBuilder.MoveTo(Left, height);
            PathBuilder.MoveTo(Right, height);
            PathBuilder.MoveTo(Right, 0);
        }
        else if (CoefficientA == 0)
        {
            // 水平线
            Points[0] = new PointF(0, Top);
            Points[1] = new PointF(width, Top);
            PathBuilder.Translate(0, Top);
            PathBuilder.MoveTo(width, Top);
            PathBuilder.MoveTo(width, Bottom);
            PathBuilder.MoveTo(0, Bottom);
        }
        else
        {
            // 斜线：Y = -(AX + C) / B
            float c = EvaluateLine(Left, Top, CoefficientA, CoefficientB);
            bottomy = -c / CoefficientB;
            topy = -(c + width * CoefficientA) / CoefficientB;
            Points[0] = new PointF(0, (float)Math.Round((double)bottomy));
            Points[1] = new PointF(width, (float)Math.Round((double)topy));
            // The edge along the line is placed one unit above it when Bottom is nonzero and one
            // unit below it when Bottom is zero.
            if (Bottom != 0)
            {
                PathBuilder.Translate(0, bottomy - 1);
                PathBuilder.MoveTo(width, topy - 1);
                PathBuilder.MoveTo(width, Bottom);
                PathBuilder.MoveTo(0, Bottom);
            }
            else
            {
                PathBuilder.Translate(0, bottomy + 1);
                PathBuilder.MoveTo(width, topy + 1);
                PathBuilder.MoveTo(width, Bottom);
                PathBuilder.MoveTo(0, Bottom);
            }
        }

        if (isDrawVer)
        {
            System.Drawing.SolidBrush sb = new System.Drawing.SolidBrush(LineColor);
            // The clone is added before the brush, so in painter.Items each path is followed
            // directly by its brush.
            painter.Items.Add(PathBuilder.Clone());
            painter.Items.Add(sb);
        }
    }

    // 由直线上的一点 (x, y) 计算常数项 C = -(A * x + B * y)
    protected float EvaluateLine(float x, float y, float a, float b)
    {
        // Solves A*x + B*y + C = 0 for C, using the a and b passed in rather than the fields.
        return -(y * b + x * a);
    }
}
