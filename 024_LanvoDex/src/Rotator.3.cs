internal partial class Rotator : TransformBase
{
    public Orientation GetOrientation()
    {
        return this.orientation;
    }

    public void SetOrientation(Orientation A_0)
    {
        this.orientation = A_0;
    }

    public override Point Rotate(Point A_0)
    {
        Angle angle = new Angle(A_0);
        // Degrees become turns by dividing by 360, so an orientation of 90 degrees adds 0.25 turns
        // to the point's angle.
        angle.SetTurns(angle.GetTurns() + this.GetOrientation().GetDegrees() / 360.0);
        // The input point's origin is kept and only its direction changes.
        return new Point(A_0.GetOrigin(), angle.ToDirection());
    }

    public override RotatorState Clone()
    {
        Rotator rotator = new Rotator();
        rotator.SetOrientation(this.GetOrientation());
        return rotator;
    }

    public Rotator()
    {
        // Rotate has an Orientation to read even before SetOrientation is called.
        this.orientation = new Orientation();
    }
}
