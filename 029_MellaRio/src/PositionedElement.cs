/// <summary>
/// Base class with a float offset; a subclass's Translate may replace the ShapeGroup passed by ref.
/// </summary>
abstract class PositionedElement
{
    public float OffsetX;
    public float OffsetY;

    public abstract void Translate(ref ShapeGroup context, System.Drawing.PointF point);
}
