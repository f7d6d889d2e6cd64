/*
 * Builds the outline of a bent arrow: a stem rises from the bottom left, curves over the top, and
 * ends in a downward-pointing arrowhead on the right. Every proportion is a fixed fraction of the
 * bounding rectangle. The constructor first multiplies a flip matrix onto the canvas according to
 * the shape's FlipType, so the path from CreatePath is drawn mirrored within the shape's bounds.
 * Each construction multiplies one more matrix onto whatever transform the canvas already holds.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class MirroredShape : ShapeRenderer4 {
    internal MirroredShape(Canvas canvas,
                               float x, float y,
                               Shape shape)
    : base(canvas, x,
           y, shape) {
        // Each matrix maps into the same bounds: Both sends (x, y) to (W−x, H−y), Vertical to (x,
        // H−y), and Horizontal to (W−x, y). With W = 100, a horizontal flip moves x = 10 to 90.
        // Any other FlipType leaves the canvas transform unchanged.
        switch (Shape.level) {
            case FlipType.Both:
                System.Drawing.Drawing2D.Matrix trans270 = new System.Drawing.Drawing2D.Matrix(-1, 0, 0, -1, Shape.GetBounds().Width, Shape.GetBounds().Height);
                Canvas.MultiplyTransform(trans270);
                trans270.Dispose();
                break;
            case FlipType.Vertical:
                System.Drawing.Drawing2D.Matrix transf = new System.Drawing.Drawing2D.Matrix(1, 0, 0, -1, 0, (float)Shape.GetBounds().Height);
                Canvas.MultiplyTransform(transf);
                transf.Dispose();
                break;
            case FlipType.Horizontal:
                System.Drawing.Drawing2D.Matrix trans180 = new System.Drawing.Drawing2D.Matrix(-1, 0, 0, 1, Shape.GetBounds().Width, 0);
                Canvas.MultiplyTransform(trans180);
                trans180.Dispose();
                break;
        }
    }

    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(RectangleF x) {
        float left = x.X,
                top = x.Y,
                width = x.Width,
                height = x.Height;
        // For a 100×100 rect: stemLeft 28, innerTop 26, arrowHalfWidth 28, arrowHeight 28,
        // cornerWidth 40, cornerHeight 36, arrowBottom 66.
        float stemLeft = width * 0.28f,
         innerTop = height * 0.26f,
         arrowHalfWidth = width * 0.28f,
         arrowHeight = height * 0.28f,
         cornerWidth = width * 0.4f,
         cornerHeight = height * 0.36f,
         arrowBottom = height * 0.66f;

        // This is true only when width is 0. The stem then gets a quarter of the border width and
        // the arrowhead collapses to zero height.
        if (arrowHalfWidth == 0) {
            stemLeft = Shape.getHandleStyle().BorderWidth() / 4f;
            arrowHeight = 0;
        }

        // For 100×100: stemOffset = 28 − 14 = 14, rightArcX = left + 46, innerWidth 12,
        // innerHeight 10.
        float stemOffset = arrowHalfWidth - stemLeft / 2,
         rightArcX = left + (width - cornerWidth - stemOffset),
         innerWidth = cornerWidth - stemLeft,
         innerHeight = cornerHeight - innerTop;
        // define shape in terms of shape width (w) and height (h)
        System.Drawing.Drawing2D.GraphicsPath prb = new System.Drawing.Drawing2D.GraphicsPath();
        // GraphicsPath joins consecutive arcs and lines in one figure with straight connectors, so
        // gaps such as the one between the two inner arcs close automatically.
        prb.AddArc(left, top, cornerWidth * 2, cornerHeight * 2, 180, 90);
        prb.AddLine(left + cornerWidth, top, rightArcX, top);
        prb.AddArc(rightArcX - cornerWidth, top, 2 * cornerWidth, 2 * cornerHeight, 270, 90);
        // The right side of the stem, at x = width − stemOffset (86 in the example), runs down to
        // the arrowhead's base line at arrowBottom − arrowHeight (38).
        prb.AddLine(left + (width - stemOffset), top + cornerHeight, left + (width - stemOffset), top + (arrowBottom - arrowHeight));
        prb.AddLine(left + (width - stemOffset), top + (arrowBottom - arrowHeight), left + width, top + (arrowBottom - arrowHeight));
        // Arrowhead: out to the right edge, down to the tip at (width − arrowHalfWidth,
        // arrowBottom) = (72, 66), back up to width − 2·arrowHalfWidth (44), then in to 58.
        prb.AddLine(left + width, top + (arrowBottom - arrowHeight), left + (width - arrowHalfWidth), top + arrowBottom);
        prb.AddLine(left + (width - arrowHalfWidth), top + arrowBottom, left + width - 2 * arrowHalfWidth, top + (arrowBottom - arrowHeight));
        prb.AddLine(left + width - 2 * arrowHalfWidth, top + (arrowBottom - arrowHeight), left + (width - 2 * arrowHalfWidth) + stemOffset, top + (arrowBottom - arrowHeight));
        // The negative sweeps trace the inner curve counterclockwise, from (58, 36) up to (46,
        // 26), across to (40, 26), then down to (28, 36), forming the inside of the bend.
        prb.AddArc(rightArcX - innerWidth, top + innerTop, 2 * innerWidth, 2 * innerHeight, 0, -90);
        prb.AddArc(left + stemLeft, top + innerTop, 2 * innerWidth, 2 * innerHeight, 270, -90);
        // The path runs down the left stem edge to the bottom, along the bottom to x = left, then
        // up the outer left side. CloseFigure then joins it to the first arc.
        prb.AddLine(left + stemLeft, top + cornerHeight, left + stemLeft, top + height);
        prb.AddLine(left + stemLeft, top + height, left, top + height);
        prb.AddLine(left, top + height, left, top + cornerHeight);
        prb.CloseFigure();
        return prb;
    }
}
