/*
 * Builds the outline of a shape with wavy top and bottom edges and straight sides, and draws its
 * text below the top wave. CreatePath picks the wave orientation from Shape.level. RenderContent
 * clears the canvas transform, fits a text rectangle inside the bounds using the border width,
 * start cap, font scale and shadow offsets, and passes it to GraphicsHelper.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class OutlineShape : ShapeRenderer4
{
    internal OutlineShape(Canvas canvas, float offsetX, float offsetY, Shape shape)
        : base(canvas, offsetX, offsetY, shape)
    {
    }

    /// <summary>
    /// Each wave is made of two half-width arcs on ellipses 0.2×height tall, and straight sides
    /// join them between 0.1 and 0.9 of the height. For bounds (0,0,100,50), the top arcs lie in
    /// (0,0,50,10) and (50,0,50,10), the sides run from y=5 to y=45, and the bottom arcs lie at
    /// y=40.
    /// </summary>
    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        GraphicsPath graphicsPath = new GraphicsPath();
        int direction = Shape.level;
        // Levels 1 and 3 share one orientation, and 2 and 4 share the other. Any other level adds
        // no figures and returns an empty path.
        switch (direction)
        {
            case 1:
            case 3:
                graphicsPath.AddArc(x, y, 0.5f * width, 0.2f * height, 180f, -180f);
                graphicsPath.AddArc(x + 0.5f * width, y, 0.5f * width, 0.2f * height, 180f, 180f);
                graphicsPath.AddLine(x + width, y + 0.1f * height, x + width, y + 0.9f * height);
                graphicsPath.AddArc(x + 0.5f * width, y + 0.8f * height, 0.5f * width, 0.2f * height, 0f, -180f);
                graphicsPath.AddArc(x, y + 0.8f * height, 0.5f * width, 0.2f * height, 0f, 180f);
                graphicsPath.AddLine(x, y + 0.9f * height, x, y + 0.1f * height);
                break;
            case 2:
            case 4:
                // Compared with levels 1 and 3, every arc sweep has its sign flipped, so each
                // half-ellipse bulges the opposite way and the waves are mirrored.
                graphicsPath.AddArc(x, y, 0.5f * width, 0.2f * height, 180f, 180f);
                graphicsPath.AddArc(x + bounds.Width * 0.5f, y, 0.5f * width, 0.2f * height, 180f, -180f);
                graphicsPath.AddLine(x + width, y + 0.1f * height, x + width, y + 0.9f * height);
                graphicsPath.AddArc(x + bounds.Width * 0.5f, y + 0.8f * height, 0.5f * width, 0.2f * height, 0f, 180f);
                graphicsPath.AddArc(x, y + 0.8f * height, 0.5f * width, 0.2f * height, 0f, -180f);
                graphicsPath.AddLine(x, y + 0.9f * height, x, y + 0.1f * height);
                break;
        }
        return graphicsPath;
    }

    internal override void RenderContent()
    {
        // Clears any transform left on the canvas, so the text is laid out in plain bounds
        // coordinates.
        Canvas.ResetTransform();
        RectangleF textRectF = Shape.getBoundsRect();
        if (!Shape.getHandleStyle().IsActive())
        {
            // When the handle style is not active, the rectangle is shrunk by half the border
            // width on every side. A width of 4 trims 2 from each edge.
            textRectF.Inflate(-(Shape.getHandleStyle().BorderWidth() / 2f), -(Shape.getHandleStyle().BorderWidth() / 2f));
        }
        float fontNormalSpaceCount = GraphicsHelper.GetFontScale(Shape.getFont());
        // Left-type start caps push the text right by the font scale. Right-type caps shorten the
        // width by the same amount.
        if (Shape.getStartCap() == ShapeStyleKind.Left || Shape.getStartCap() == ShapeStyleKind.LeftJustified)
        {
            textRectF.X += fontNormalSpaceCount;
        }
        else if (Shape.getStartCap() == ShapeStyleKind.Right || Shape.getStartCap() == ShapeStyleKind.RightJustified)
        {
            textRectF.Width -= fontNormalSpaceCount;
        }
        textRectF.X += (float)Shape.getShadow().GetLeft();
        // The extra 0.2×height moves the text below the band taken by the top wave.
        textRectF.Y += (float)Shape.getShadow().GetTop() + 0.2f * Shape.getHeight();
        // A rectangle shorter than the font is grown to the font height and moved up by half the
        // difference, which keeps its centre. With a height of 10 and a font height of 16, Y drops
        // by 3 and the height becomes 16.
        if (textRectF.Height < Shape.getFont().Height)
        {
            float shift = (Shape.getFont().Height - textRectF.Height) / 2f;
            textRectF = new RectangleF(textRectF.X, textRectF.Y - shift, textRectF.Width, Shape.getFont().Height);
        }
        GraphicsHelper.DrawTextInBounds(Canvas, Shape, textRectF, Shape.getLabel(), Shape.getAlignment(), Shape.getFont(), Shape.getColor(), Shape.getStartCap(), Shape.getEndCap());
    }
}
