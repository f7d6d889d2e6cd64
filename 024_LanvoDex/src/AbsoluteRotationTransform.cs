/// <summary>
/// Sets a point's adpr value to a fixed fraction of a full turn, whatever value it had before. The
/// held angle's qds value is divided by 360 and given to a PointTransformer built from the point,
/// and a new Point2D is made from the point's aglc and the transformer's adpt.
/// </summary>
internal class AbsoluteRotationTransform : TransformBase, ITransform
{
    private RotationAngle angle;

    [global::System.Runtime.CompilerServices.SpecialName]
    public RotationAngle Angle()
    {
        return this.angle;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void Angle(RotationAngle value)
    {
        this.angle = value;
    }

    public override Point2D ApplyToPoint(Point2D point)
    {
        PointTransformer transformer = new PointTransformer(point);
        // This assigns rather than adds. With qds 90 the value set is 0.25 whatever adpr held,
        // unlike RotationTransform, which adds to it.
        transformer.adpr(this.Angle().qds() / 360.0);
        Point2D result = new Point2D(point.aglc(), transformer.adpt());
        return result;
    }

    public override ITransform Clone()
    {
        AbsoluteRotationTransform result = new AbsoluteRotationTransform();
        result.Angle(this.Angle());
        return result;
    }
}
