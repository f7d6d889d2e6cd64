/*
 * Renders a shape node as a control-like box. It paints the fill and border, then works out the
 * text rectangle and passes it to PaintFactory.DrawContent. Render calls DrawBackground first. It
 * then insets the bounds by half the border width and makes room for the box glyph. Next it
 * offsets the bounds by the marker and keeps them at least one font-height tall.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ClipShapeRenderer : ShapeRenderer2
{
    internal ClipShapeRenderer(Canvas context, float x, float y, ShapeNode node)
        : base(context, x, y, node)
    {
    }

    /// <summary>
    /// Fills the shape's bounds and draws its border without line caps.
    /// </summary>
    private static void DrawBackground(Canvas context, ShapeNode node)
    {
        if (!node.Fill.IsNone())
        {
            GraphicsPath path = new GraphicsPath();
            path.AddRectangle(node.GetBounds());
            Brush brush = PaintFactory.CreateBrush(node.Fill, path);
            context.FillRectangle(brush, node.GetBounds());
            // Texture and hatch brushes are left undisposed here; only other brush kinds are
            // released.
            if (!(brush is TextureBrush) && !(brush is HatchBrush))
            {
                brush.Dispose();
            }
            path.Dispose();
        }

        if (!node.GetLine().IsNone())
        {
            // The line object belongs to the node, so its caps are saved, cleared for the border
            // pen and restored afterwards.
            PaintSource startCap = node.GetLine().GetStartCap();
            PaintSource endCap = node.GetLine().GetEndCap();
            node.GetLine().SetStartCap(PaintSource.None);
            node.GetLine().SetEndCap(PaintSource.None);
            Pen pen = PaintFactory.CreatePen(node.GetLine());
            context.DrawRectangle(pen, node.GetLeft(), node.GetTop(), node.GetWidth(), node.GetHeight());
            pen.Dispose();
            node.GetLine().SetStartCap(startCap);
            node.GetLine().SetEndCap(endCap);
        }
    }

    internal override void Render()
    {
        DrawBackground(Canvas, Item);

        RectangleF bounds = Item.GetBounds();
        if (!Item.GetLine().IsNone())
        {
            // The border stroke is centred on the edge, so a width of 2 pulls every side in by 1.
            bounds.Inflate(-(Item.GetLine().GetWidth() / 2f), -(Item.GetLine().GetWidth() / 2f));
        }

        float boxSize = PaintFactory.MeasureBox(Item.Font);
        // Check boxes and option buttons shift the text right past the box; None and ListBox
        // instead narrow it by the box size plus 5.
        if (Item.StartKind == ShapeKind2.CheckBox || Item.StartKind == ShapeKind2.OptionButton)
        {
            bounds.X += boxSize;
        }
        else if (Item.StartKind == ShapeKind2.None || Item.StartKind == ShapeKind2.ListBox)
        {
            bounds.Width -= boxSize + 5f;
        }

        bounds.X += (float)Item.Marker.GetLeft();
        bounds.Y += (float)Item.Marker.GetTop();

        // For example, height 10 with a font height of 16 gives a shift of 3, so Y moves up 3 and
        // the height becomes 16, keeping the centre.
        if (bounds.Height < Item.Font.Height)
        {
            float shift = (Item.Font.Height - bounds.Height) / 2f;
            bounds = new RectangleF(bounds.X, bounds.Y - shift, bounds.Width, Item.Font.Height);
        }

        PaintFactory.DrawContent(Canvas, Item, bounds, Item.Text, Item.GetFont(), Item.Font, Item.ForeColor, Item.StartKind, Item.EndKind);
    }
}
