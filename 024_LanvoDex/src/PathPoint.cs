/// <summary>
/// Holder pairing an offset with a Transform matrix through public fields.
/// </summary>
internal class PathPoint
{
    public double Offset;
    public Matrix2 Transform;

    public PathPoint()
    {
    }
}
