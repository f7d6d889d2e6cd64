internal class HueRotationFilter : spr᧘
{
    private sprὬ hueAngle;

    public sprὬ GetHueAngle()
    {
        return hueAngle;
    }

    public void SetHueAngle(sprὬ A_0)
    {
        hueAngle = A_0;
    }

    public override sprḑ ᜀ(sprḑ A_0)
    {
        var point = new pw(A_0);
        // Adds the angle divided by 360 to the value read through point.ᜂ(); for example, an angle
        // of 90 adds 0.25.
        point.ᜂ(point.ᜂ() + GetHueAngle().ᜂ() / 360.0);
        return new sprḑ(A_0.ᜁ(), point.ᜁ());
    }

    public override sprᨫ ᜄ()
    {
        // The copy is given the same angle value as this filter.
        HueRotationFilter copy = new HueRotationFilter();
        copy.SetHueAngle(GetHueAngle());
        return copy;
    }

    public HueRotationFilter()
    {
        // Sets a default angle so that ᜀ can read one before SetHueAngle is called.
        hueAngle = new sprὬ();
    }
}
