/// <summary>
/// Multiplies the length of a TransformMatrix built from the point by the owner's scale, then
/// returns the original X with the matrix result as Y.
/// </summary>
internal class ScaledTransform : TransformBase
{
    public override Point2D Transform(Point2D point)
    {
        TransformMatrix matrix = new TransformMatrix(point);
        matrix.SetLength(matrix.GetLength() * GetOwner().GetScale());
        return new Point2D(point.GetX(), matrix.GetResult());
    }

    protected override TransformBase Clone()
    {
        return new ScaledTransform();
    }
}
