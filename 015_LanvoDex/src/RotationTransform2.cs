internal partial class RotationTransform2 : RenderStepBase, ColorModifier
{
    public Angle GetRotation()
    {
        return this.rotation;
    }

    public void SetRotation(Angle A_0)
    {
        this.rotation = A_0;
    }

    /// <summary>
    /// Converts the color to HSL, adds the rotation's Sine() divided by 360 to the afuv value, and
    /// converts back, keeping the original alpha.
    /// </summary>
    public override ArgbColor ApplyRotation(ArgbColor A_0)
    {
        HslColor hslColor = new HslColor(A_0);
        hslColor.afuv(hslColor.afuv() + this.GetRotation().Sine() / 360.0);
        return new ArgbColor(A_0.Alpha(), hslColor.ToRgb());
    }

    public override ColorModifier Clone14()
    {
        RotationTransform2 result = new RotationTransform2();
        result.SetRotation(this.GetRotation());
        return result;
    }

    /// <summary>
    /// A new instance starts with a default Angle until SetRotation is called.
    /// </summary>
    public RotationTransform2()
    {
        this.rotation = new Angle();
    }
}
