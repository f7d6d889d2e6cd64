internal partial class HueShiftFilter : ProductFactoryBase
{
    [System.Runtime.CompilerServices.SpecialName]
    public Angle Rotation()
    {
        return rotation;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetRotation(Angle value)
    {
        rotation = value;
    }

    public override ColorValue Apply(ColorValue color)
    {
        ColorComponents grad = new ColorComponents(color);
        // Hue is a fraction of a full turn here, so the rotation in degrees is divided by 360; a
        // 90 degree rotation adds 0.25 to the hue.
        grad.SetHue(grad.Hue() + Rotation().Degrees() / 360d);
        return new ColorValue(color.Space(), grad.Components());
    }

    public override FilterBase Clone()
    {
        HueShiftFilter cmp = new HueShiftFilter();
        // The copy takes the same rotation, so it shifts hue by the same angle.
        cmp.SetRotation(Rotation());
        return cmp;
    }

    public HueShiftFilter()
    {
        rotation = new Angle();
    }
}
