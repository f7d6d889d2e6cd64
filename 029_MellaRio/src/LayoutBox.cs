/// <summary>
/// A plain value type that pairs a PointF location with a width and height, all set by its
/// constructor.
/// </summary>
internal struct LayoutBox {
    internal System.Drawing.PointF Location;
    internal float Width;
    internal float Height;
    internal LayoutBox(System.Drawing.PointF A_0, float A_1, float A_2) {
        Location = A_0;
        Width = A_1;
        Height = A_2;
    }
}
