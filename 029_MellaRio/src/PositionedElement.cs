abstract class PositionedElement
{
    public float OffsetX;
    public float OffsetY;

    public abstract void Translate(ref RenderContext2 context, System.Drawing.PointF point);
}
