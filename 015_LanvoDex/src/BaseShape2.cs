/// <summary>
/// Base for drawable shapes: subclasses implement Draw, and ZOrder stores an unchecked integer.
/// </summary>
internal abstract class BaseShape2
{
    private int zOrder;

    internal abstract void Draw(System.Drawing.Graphics graphics, System.Drawing.PointF location);

    internal int ZOrder
    {
        get
        {
            return zOrder;
        }
        set
        {
            zOrder = value;
        }
    }
}
