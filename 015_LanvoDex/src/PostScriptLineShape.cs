/*
 * Emits a clip path for a straight edge line on a PostScript layer. The constructor takes
 * PathBuilder from GlyphRunFactory for the PS layer type. WriteClippedStroke then treats a
 * vertical line (CoefficientB zero), a horizontal line (CoefficientA zero) or a slanted line
 * solved at x = 0 and x = axis1X. Each case records the two end points in Points and passes four
 * corners to PathBuilder. With useTransparency set, the built path and a brush in LineColor are
 * appended to template.ajec.
 */
using System;

internal class PostScriptLineShape : EdgeLine
{
    public PostScriptLineShape(float x, float y, float size, float lineWidth, float Rotation, float Opacity, System.Drawing.Color c)
        : base(x, y, size, lineWidth, Rotation, Opacity, c)
    {
        PathBuilder = GlyphRunFactory.ahte(LanvoDex.General.Render.ViewLayer.LayerType.PS);
    }

    public override void WriteClippedStroke(PathPainter template, float axis1X, float axis1Y, bool useTransparency)
    {
        float startY = 0f, endY = 0f;
        // Tested first, so a line with both coefficients zero also lands here; this test also
        // keeps the last branch from dividing by a zero CoefficientB.
        if (CoefficientB == 0f)
        {
            // Vertical case: the line runs from y 0 to axis1Y at Left, and the four corners
            // enclose the strip between Left and Right.
            Points[0] = new System.Drawing.PointF(Left, 0f);
            Points[1] = new System.Drawing.PointF(Left, axis1Y);
            PathBuilder.__n7902699be42c8a8e46fbbb45(Left, 0f);
            PathBuilder.__n2c624232cdd221771294dfbb(Left, axis1Y);
            PathBuilder.__n2c624232cdd221771294dfbb(Right, axis1Y);
            PathBuilder.__n2c624232cdd221771294dfbb(Right, 0f);
        }
        else if (CoefficientA == 0f)
        {
            // Horizontal case: the line runs from x 0 to axis1X at Top, and the four corners
            // enclose the band between Top and Bottom.
            Points[0] = new System.Drawing.PointF(0f, Top);
            Points[1] = new System.Drawing.PointF(axis1X, Top);
            PathBuilder.__n7902699be42c8a8e46fbbb45(0f, Top);
            PathBuilder.__n2c624232cdd221771294dfbb(axis1X, Top);
            PathBuilder.__n2c624232cdd221771294dfbb(axis1X, Bottom);
            PathBuilder.__n2c624232cdd221771294dfbb(0f, Bottom);
        }
        else
        {
            float dH = EvaluateLine(Left, Top, CoefficientA, CoefficientB);
            // startY and endY solve A*x + B*y + dH = 0 for y at x = 0 and x = axis1X. For example,
            // A = 1, B = 2, dH = -10 and axis1X = 4 give startY = 5 and endY = 3.
            startY = -dH / CoefficientB;
            endY = -(dH + axis1X * CoefficientA) / CoefficientB;
            // Points hold rounded values while the path below keeps the unrounded ones; Math.Round
            // rounds halves to even by default, so 2.5 becomes 2.
            Points[0] = new System.Drawing.PointF(0f, (float)System.Math.Round(startY));
            Points[1] = new System.Drawing.PointF(axis1X, (float)System.Math.Round(endY));

            // The path edge along the line is offset by one unit, to y minus 1 when Bottom is
            // nonzero and y plus 1 when it is zero, and the path is then closed along Bottom.
            if (Bottom != 0f)
            {
                PathBuilder.__n7902699be42c8a8e46fbbb45(0f, startY - 1f);
                PathBuilder.__n2c624232cdd221771294dfbb(axis1X, endY - 1f);
                PathBuilder.__n2c624232cdd221771294dfbb(axis1X, Bottom);
                PathBuilder.__n2c624232cdd221771294dfbb(0f, Bottom);
            }
            else
            {
                PathBuilder.__n7902699be42c8a8e46fbbb45(0f, startY + 1f);
                PathBuilder.__n2c624232cdd221771294dfbb(axis1X, endY + 1f);
                PathBuilder.__n2c624232cdd221771294dfbb(axis1X, Bottom);
                PathBuilder.__n2c624232cdd221771294dfbb(0f, Bottom);
            }
        }

        // Without transparency nothing is added to template, although Points and PathBuilder were
        // still updated above.
        if (useTransparency)
        {
            template.ajec.Add(PathBuilder.__n9400f1b21cb527d7fa3d3eab());
            template.ajec.Add(new ColorBrush(ColorValue.xzb(LineColor)));
        }
    }
}
