/// <summary>
/// Maps a point to a new point that keeps the input's aglc() value and pairs it with a value scaled
/// by eub().adee().
/// </summary>
internal class ScalingSampleTransform : ColorEffect
{
    public override Point2D __n4e07408562bedb8b60ce05c1(Point2D A_0)
    {
        PointTransformer transformer = new PointTransformer(A_0);
        // Multiplies adps() by the factor and stores it through adpt, which the return then reads
        // back.
        transformer.adpt(transformer.adps() * this.eub().adee());
        return new Point2D(A_0.aglc(), transformer.adpt());
    }

    /// <summary>
    /// Returns a new default-constructed instance.
    /// </summary>
    protected override ColorEffect __n4e07408562bedb8b60ce05c1()
    {
        return new ScalingSampleTransform();
    }
}
