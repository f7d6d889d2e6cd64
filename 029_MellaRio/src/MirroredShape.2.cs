/*
 * Draws a box with a single line whose endpoints come from four adjust values, given in units of
 * 1/100000 of the box height or width. The constructor first applies a mirror matrix chosen by
 * acwe. The draw method finds how far the line reaches outside the box and shifts the box by that
 * amount. It flips the endpoints when acyi() or acyh() is true, fills the box, draws the line and
 * disposes its resources. RenderContent repeats the same offset arithmetic to place the text
 * rectangle, so the two calculations must be kept in step.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class MirroredShape : ShapeBase
{
    internal MirroredShape(Canvas A_0, float A_1, float A_2, ShapeStyle A_3) :
        base(A_0, A_1, A_2, A_3)
    {
        // A value of 4 mirrors horizontally about the box width, 2 mirrors vertically about the
        // height, and 3 does both; any other value applies no transform. For example, with width
        // 200 the matrix (-1,0,0,1,200,0) maps x=30 to 170. Each matrix is disposed right after it
        // is passed to Canvas.
        switch (ShapeContext.acwe)
        {
            case 4:
                {
                    Matrix mWrite2 = new Matrix(-1f, 0f, 0f, 1f, ShapeContext.acyj().Width, 0f);
                    Canvas.__n6b86b273ff34fce19d6b804e(mWrite2);
                    mWrite2.Dispose();
                    return;
                }
            case 2:
                {
                    Matrix mWrite3 = new Matrix(1f, 0f, 0f, -1f, 0f, ShapeContext.acyj().Height);
                    Canvas.__n6b86b273ff34fce19d6b804e(mWrite3);
                    mWrite3.Dispose();
                    return;
                }
            case 3:
                {
                    Matrix mWrite4 = new Matrix(-1f, 0f, 0f, -1f, ShapeContext.acyj().Width, ShapeContext.acyj().Height);
                    Canvas.__n6b86b273ff34fce19d6b804e(mWrite4);
                    mWrite4.Dispose();
                    return;
                }
        }
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        GraphicsPath path = new GraphicsPath();
        float x = ShapeContext.acxj();
        float y = ShapeContext.acxk();
        float width = ShapeContext.acxf();
        float height = ShapeContext.acxh();
        float num5 = 0f;
        float num6 = 0f;
        float num7 = 0f;
        float num8 = 0f;
        // Missing trailing entries fall back to the same defaults the else branch uses. For
        // example, with width 120 and no second entry, startX is -8333/100000*120, about -10.
        if ((ShapeContext.acwr != null) && (ShapeContext.acwr.lop.Count > 0))
        {
            num5 = (Convert.ToSingle(ShapeContext.acwr.lop[0]) / 100000f) * height;
            num6 = ((ShapeContext.acwr.lop.Count > 1 ? Convert.ToSingle(ShapeContext.acwr.lop[1]) : -8333f) / 100000f) * width;
            num7 = ((ShapeContext.acwr.lop.Count > 2 ? Convert.ToSingle(ShapeContext.acwr.lop[2]) : 112500f) / 100000f) * height;
            num8 = ((ShapeContext.acwr.lop.Count > 3 ? Convert.ToSingle(ShapeContext.acwr.lop[3]) : -38333f) / 100000f) * width;
        }
        else
        {
            num5 = 0.1875f * height;
            num6 = -0.08333f * width;
            num7 = 1.125f * height;
            num8 = -0.38333f * width;
        }
        float startX = num6;
        float endX = num8;
        float startY = num5;
        float endY = num7;
        // The minimum and maximum over both endpoints give the line's extent relative to the box's
        // top-left corner.
        float minX = (startX > endX) ? endX : startX;
        float maxX = (startX < endX) ? endX : startX;
        float minY = (startY > endY) ? endY : startY;
        float maxY = (startY < endY) ? endY : startY;
        float offsetLeft = 0f;
        float overflowRight = 0f;
        float offsetTop = 0f;
        float overflowBottom = 0f;
        // Negative minimums push the box right or down so the whole line lands at non-negative
        // offsets. With the defaults, width 120 and height 80: startX is about -10 and endX about
        // -46, so offsetLeft is about 46. endY is 90, which exceeds 80, so overflowBottom is 10.
        if (minX < 0f)
        {
            offsetLeft = -minX;
        }
        if (maxX > width)
        {
            overflowRight = maxX - width;
        }
        if (maxY > height)
        {
            overflowBottom = maxY - height;
        }
        if (minY < 0f)
        {
            offsetTop = -minY;
        }
        // Reflecting the x endpoints across the width turns the part that stuck out on the right
        // into a part sticking out on the left, so the shift becomes the right overflow. With the
        // defaults, endX -46 becomes 166 and startX becomes 130. Since overflowRight was 0,
        // offsetLeft becomes 0.
        if (ShapeContext.acyi())
        {
            startX = width - startX;
            endX = width - endX;
            offsetLeft = overflowRight;
        }
        if (ShapeContext.acyh())
        {
            startY = height - startY;
            endY = height - endY;
            offsetTop = overflowBottom;
        }
        // The box keeps its size but moves by the offsets. The line endpoints get the same
        // offsets, so the line stays fixed relative to the box.
        RectangleF recTF = new RectangleF(x + offsetLeft, y + offsetTop, width, height);
        Pen pen = BrushFactory2.afrz(ShapeContext.acxo());
        GraphicsPath path2 = new GraphicsPath();
        path2.AddRectangle(recTF);
        Brush brush = BrushFactory2.afrz(ShapeContext.acxn(), path2);
        // The fill happens only when auba() returns false. The line is drawn either way.
        if (!ShapeContext.acxn().auba())
        {
            path.AddRectangle(recTF);
            Canvas.FillPath(brush, path);
        }
        Canvas.__n6b86b273ff34fce19d6b804e(pen, x + startX + offsetLeft, y + startY + offsetTop, x + endX + offsetLeft, y + endY + offsetTop);
        path.Dispose();
        path2.Dispose();
        // Texture and hatch brushes are not disposed here; any other brush, and the pen, are
        // disposed once drawing is done.
        if (brush != null && !(brush is TextureBrush) && !(brush is HatchBrush))
        {
            brush.Dispose();
        }
        if (pen != null)
        {
            pen.Dispose();
        }
        RenderContent();
    }

    /// <summary>
    /// Repeats the draw method's adjust values and offsets. Only the offsets are switched for
    /// acyi() and acyh(), because only the box position feeds the text rectangle.
    /// </summary>
    internal override void RenderContent()
    {
        float x = ShapeContext.acxj();
        float y = ShapeContext.acxk();
        float width = ShapeContext.acxf();
        float height = ShapeContext.acxh();
        float num5 = 0f;
        float num6 = 0f;
        float num7 = 0f;
        float num8 = 0f;
        if ((ShapeContext.acwr != null) && (ShapeContext.acwr.lop.Count > 0))
        {
            num5 = (Convert.ToSingle(ShapeContext.acwr.lop[0]) / 100000f) * height;
            num6 = ((ShapeContext.acwr.lop.Count > 1 ? Convert.ToSingle(ShapeContext.acwr.lop[1]) : -8333f) / 100000f) * width;
            num7 = ((ShapeContext.acwr.lop.Count > 2 ? Convert.ToSingle(ShapeContext.acwr.lop[2]) : 112500f) / 100000f) * height;
            num8 = ((ShapeContext.acwr.lop.Count > 3 ? Convert.ToSingle(ShapeContext.acwr.lop[3]) : -38333f) / 100000f) * width;
        }
        else
        {
            num5 = 0.1875f * height;
            num6 = -0.08333f * width;
            num7 = 1.125f * height;
            num8 = -0.38333f * width;
        }
        float minX = (num6 > num8) ? num8 : num6;
        float maxX = (num6 < num8) ? num8 : num6;
        float minY = (num5 > num7) ? num7 : num5;
        float maxY = (num5 < num7) ? num7 : num5;
        float offsetLeft = 0f;
        float overflowRight = 0f;
        float offsetTop = 0f;
        float overflowBottom = 0f;
        if (minX < 0f)
        {
            offsetLeft = -minX;
        }
        if (maxX > width)
        {
            overflowRight = maxX - width;
        }
        if (maxY > height)
        {
            overflowBottom = maxY - height;
        }
        if (minY < 0f)
        {
            offsetTop = -minY;
        }
        if (ShapeContext.acyi())
        {
            offsetLeft = overflowRight;
        }
        if (ShapeContext.acyh())
        {
            offsetTop = overflowBottom;
        }
        RectangleF rectf = new RectangleF(x + offsetLeft, y + offsetTop, width, height);
        // When aapb() is false, the rectangle shrinks by half of aapi() on each side. For example,
        // an aapi() of 4 moves each edge in by 2.
        if (!ShapeContext.acxo().aapb())
        {
            rectf.Inflate(-(ShapeContext.acxo().aapi() / 2f), -(ShapeContext.acxo().aapi() / 2f));
        }
        float indent = BrushFactory2.afrz(ShapeContext.acxp());
        // For Left or LeftIndent the whole rectangle moves right by the indent without changing
        // its width. For Right or RightIndent only the width shrinks. Other kinds leave the
        // rectangle as it is.
        if ((ShapeContext.acxr() == ShapeKind2.Left) || (ShapeContext.acxr() == ShapeKind2.LeftIndent))
        {
            rectf.X += indent;
        }
        else if ((ShapeContext.acxr() == ShapeKind2.Right) || (ShapeContext.acxr() == ShapeKind2.RightIndent))
        {
            rectf.Width -= indent;
        }
        BrushFactory2.afrz(Canvas, ShapeContext, rectf, ShapeContext.acya(), ShapeContext.acxv(), ShapeContext.acxp(), ShapeContext.acxq(), ShapeContext.acxr(), ShapeContext.acxs());
    }
}
