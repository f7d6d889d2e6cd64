/// <summary>
/// Rotates a color's hue by Rotation. Apply passes the angle in degrees divided by 360 (90° gives
/// 0.25) to AlphaEditor.ShiftHue and keeps the input's Alpha, and Clone copies Rotation.
/// </summary>
internal class CssBase64toRGB : CssSingleTypeCssProperty
{
    private Angle rotation;

    public Angle Rotation
    {
        get { return rotation; }
        set { rotation = value; }
    }

    public override ColorValue2 Apply(ColorValue2 cssVal)
    {
       AlphaEditor hsl = new AlphaEditor(cssVal);
       hsl.ShiftHue(Rotation.Degrees / 360.0);
       return new ColorValue2(cssVal.Alpha, hsl.ToColor());
    }

    public override IFilter Clone()
    {
       CssBase64toRGB copy = new CssBase64toRGB();
       copy.Rotation = Rotation;
       return copy;
    }
}
