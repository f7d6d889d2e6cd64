/*
 * Action element carrying an optional anchor point. The anchor is set through the constructor or
 * the setter and stays null after the parameterless constructor.
 */
using System.Drawing;

internal class PointElement : ActionElement
{
    public PointElement()
    {
    }

    public PointElement(PointValue anchor)
    {
        this.anchor = anchor;
    }

    internal PointValue GetAnchor()
    {
        return this.anchor;
    }

    internal void SetAnchor(PointValue value)
    {
        this.anchor = value;
    }

    public void Transform(Canvas2 canvas, PathBuilder4 builder)
    {
        PointF pointF = canvas.TransformPoint(this.anchor);
        canvas.TransformPoint(pointF);
    }

    private PointValue anchor;
}
