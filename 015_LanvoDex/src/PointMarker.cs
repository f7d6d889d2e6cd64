/*
 * Draws a straight segment from the canvas's current point to the mapped owner point. It then
 * moves the current point there, so consecutive markers form one connected path.
 */
using System.Drawing;

internal class PointMarker : ActionElement
{
    private PointValue owner;

    public PointMarker()
    {
    }

    public PointMarker(PointValue owner)
    {
        this.owner = owner;
    }

    internal PointValue Owner
    {
        get
        {
            return owner;
        }
        set
        {
            owner = value;
        }
    }

    public void Draw(Canvas2 canvas, PathBuilder4 path)
    {
        PointF point = canvas.MapPoint(owner);
        path.AddLine(canvas.GetCurrentPoint(), point);
        canvas.SetCurrentPoint(point);
    }
}
