/// <summary>
/// Builds an outline with curved ends inside the bounds, choosing its form from Item.apui. Each end
/// arc lies on an ellipse 0.3 of the width wide and the full height tall.
/// </summary>
internal class ScrollShape : ShapeRenderer2 {
    internal ScrollShape(Canvas context, float offsetX, float offsetY, ShapeNode node) : base(context, offsetX, offsetY, node) {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds) {
        float left;
        float top;
        float width;
        float height;
        System.Drawing.Drawing2D.GraphicsPath path;
        int orientation;
        left = bounds.X;
        top = bounds.Y;
        width = bounds.Width;
        height = bounds.Height;
        path = new System.Drawing.Drawing2D.GraphicsPath();
        // Values other than 1 to 4 match no case, so an empty path is returned.
        orientation = Item.apui;

        switch (orientation) {
            case 1:
            case 2:
                // For width 100, each end ellipse is 30 wide and the top and bottom lines run
                // between x 15 and 85.
                path.AddArc(left, top, 0.3f * width, height, 90f, 180f);
                path.AddLine(left + 0.15f * width, top, left + 0.85f * width, top);
                path.AddArc(left + 0.85f * width, top, 0.3f * width, height, 270f, -180f);
                path.AddLine(left + 0.85f * width, top + height, left + 0.15f * width, top + height);
                break;
            case 3:
            case 4:
                path.AddLine(left, top, left + 0.15f * width, top);
                path.AddArc(left + bounds.Width * 0.7f, top, 0.3f * width, height, 270f, 180f);
                path.AddLine(left + 0.85f * width, top + height, left, top + height);
                // This ellipse starts 0.15 of the width left of the bounds, so it is centered on
                // the left edge. The negative sweep draws its right half, curving into the shape.
                path.AddArc(left - 0.15f * width, top, 0.3f * width, height, 90f, -180f);
                break;
        }

        return path;
    }
}
