/// <summary>
/// Rotates a coordinate by a stored angle through its polar form; Clone copies that angle into a
/// new instance.
/// </summary>
internal class RotationTransform : TransformBase {
    private Angle rotation;

    public Angle Rotation
    {
        get
        {
            return rotation;
        }
        set
        {
            rotation = value;
        }
    }

    public override Coordinate Apply(Coordinate point)
    {
        PolarCoordinate polar = new PolarCoordinate(point);
        // Degrees are scaled by 360 before adding, so 90 degrees adds 0.25 to the polar angle.
        polar.Angle = polar.Angle + Rotation.Degrees / 360d;
        // X comes from the input point unchanged; only Y is taken from the rotated polar value.
        return new Coordinate(point.X, polar.Y);
    }

    public override Transform Clone()
    {
        RotationTransform copy = new RotationTransform();
        copy.Rotation = Rotation;
        return copy;
    }

    public RotationTransform()
    {
        // A default Angle lets Apply read Degrees before any Rotation is set.
        rotation = new Angle();
    }
}
