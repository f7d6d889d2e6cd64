/// <summary>
/// Rotates a color by wrapping it in a PointLongitude, shifting that point's ajez value by the
/// stored Angle, and building a new Color2 from the original aauv() and the point's ajfb().
/// </summary>
internal class Rotator : RotatorBase, ExportOptions
{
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

    public override Color2 Rotate(Color2 color)
    {
        PointLongitude point = new PointLongitude(color);
        // The angle's aojy() is divided by 360 before it is added, so an aojy() of 90 adds 0.25 to
        // ajez.
        point.ajez(point.ajez() + this.Rotation.aojy() / 360d);
        return new Color2(color.aauv(), point.ajfb());
    }

    public override ExportOptions Clone()
    {
        Rotator copy = new Rotator();
        copy.Rotation = this.Rotation;
        return copy;
    }

    public Rotator()
    {
        // Gives a new Rotator its own Angle, so Rotate can call Rotation.aojy() even if the setter
        // was never used.
        this.rotation = new Angle();
    }
}
