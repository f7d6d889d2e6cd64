/// <summary>
/// Routes layout into one ColumnLayout built from the given bounds, and supplies a WordWrapper that
/// wraps this router.
/// </summary>
internal class RectangleShape : IRouter {
    private readonly ColumnBase columns;
    public RectangleShape(System.Drawing.RectangleF bounds) {
        columns = new ColumnLayout(1, 0d, bounds);
    }
    public ContextHost __n5feceb66ffc86f38d952786c() {
        return new WordWrapper(this);
    }
    public ColumnBase Target() {
        return columns;
    }
}
