/*
 * Moves the drawing position to the stored point reference, after mapping that point through the
 * draw context.
 */
using System.Drawing;

internal class MoveToTransform : PointTransformBase
{
    /// <summary>
    /// Leaves Transform null until it is assigned.
    /// </summary>
    public MoveToTransform()
    {
    }

    public MoveToTransform(PointReference point)
    {
        this.transform = point;
    }

    public void ApplyTransform(DrawContext context, PathFigure2 figure)
    {
        PointF location = context.Map(this.transform);
        context.MoveTo(location);
    }

    internal PointReference Transform
    {
        get { return this.transform; }
        set { this.transform = value; }
    }

    private PointReference transform;
}
