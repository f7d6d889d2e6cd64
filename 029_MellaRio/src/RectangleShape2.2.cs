/// <summary>
/// Supplies an outline that is exactly the given bounds as one rectangle.
/// </summary>
internal class RectangleShape2 : ShapeRenderer2 {
    internal RectangleShape2(Canvas context, float offsetX, float offsetY, ShapeNode node) : base(context, offsetX, offsetY, node) {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds) {
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        path.AddRectangle(bounds);
        return path;
    }
}
