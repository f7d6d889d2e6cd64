/// <summary>
/// Apply adds 0.5 to the color's PointAngle angle, wraps it back down by one, and rebuilds the
/// color; Copy returns a new instance, since the class holds no fields.
/// </summary>
internal class ScaleOperation : CopyableBase, ICopyable {
    public override ColorSample Apply(ColorSample color) {
        PointAngle point = new PointAngle(color);
        double angle = point.Angle() + 0.5;
        // For example, 0.7 becomes 1.2 and then 0.2; a sum of exactly 1.0 is left unchanged.
        if (angle > 1d) {
            angle--;
        }
        point.Angle(angle);
        return point.ToColorSample();
    }

    public override ICopyable Copy() {
        return new ScaleOperation();
    }
}
