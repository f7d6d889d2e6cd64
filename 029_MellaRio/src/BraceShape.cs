/*
 * Draws a brace-like figure inside the shape's box: a band one third of the height tall at the
 * top, two straight sides, and a matching arc at the bottom. The fill runs only when auba()
 * returns false, and the outline only when aapb() returns false. The smoothing mode is switched to
 * antialias for the drawing and put back after RenderContent.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BraceShape : ShapeBase
{
    internal BraceShape(Canvas A_0, float A_1, float A_2, ShapeStyle A_3) :
        base(A_0, A_1, A_2, A_3)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        float x = base.ilg;
        float y = base.ilh;
        float width = ShapeContext.acxm().Width;
        float height = ShapeContext.acxm().Height;
        RectangleF rectf = new RectangleF(x, y, width, height);
        // The current smoothing mode is saved here and restored at the end, after the content is
        // rendered.
        SmoothingMode l = Canvas.__nb17ef6d19c7a5b1ee83b907c();
        Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(rectf);
        // The brush is created against a path of the whole bounding rectangle, not against the
        // figure that is filled with it.
        Brush brush = BrushFactory2.afrz(ShapeContext.acxn(), path);
        Pen pen = BrushFactory2.afrz(ShapeContext.acxo());
        if (!ShapeContext.acxn().auba())
        {
            Canvas.__n5feceb66ffc86f38d952786c(brush, x, y, width, height / 3);
            GraphicsPath path2 = new GraphicsPath();
            // With height 90, the top ellipse spans y to y+30 and its centre line sits at y+15
            // (height/6). A sweep from 0 to 180 follows its lower half from right to left, and the
            // side line then runs from y+15 to y+75.
            path2.AddArc(x, y, width, (float) (height / 3), (float) 0, (float) 180);
            path2.AddLine(x, (float) (y + (height / 6)), x, (float) (y + ((5 * height) / 6)));
            // The bottom ellipse spans y+60 to y+90. Sweeping -180 from 180 follows its upper half
            // from left to right, so the figure closes up the right side.
            path2.AddArc(x, (float) (y + ((2 * height) / 3)), width, (float) (height / 3), (float) 180, (float) -180);
            path2.AddLine((float) (x + width), (float) (y + ((5 * height) / 6)), (float) (x + width), (float) (y + (height / 6)));
            path2.CloseFigure();
            Canvas.__n5feceb66ffc86f38d952786c(brush, path2);
        }
        if (!(ShapeContext.acxo().aapb()))
        {
            // The outline repeats the same pieces as separate pen calls, so it traces the filled
            // figure edge for edge.
            Canvas.__n5feceb66ffc86f38d952786c(pen, x, y, width, height / 3);
            Canvas.__n5feceb66ffc86f38d952786c(pen, x, y, width, height / 3, 0, 180);
            Canvas.__n6b86b273ff34fce19d6b804e(pen, x, y + (height / 6), x, y + ((5 * height) / 6));
            Canvas.__n5feceb66ffc86f38d952786c(pen, x, y + ((2 * height) / 3), width, height / 3, 180, -180);
            Canvas.__n6b86b273ff34fce19d6b804e(pen, x + width, y + ((5 * height) / 6), x + width, y + (height / 6));
        }
        base.RenderContent();
        Canvas.__n5feceb66ffc86f38d952786c(l);
    }
}
