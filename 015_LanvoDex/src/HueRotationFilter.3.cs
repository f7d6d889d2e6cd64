/// <summary>
/// Rotates a colour's hue: Apply converts it to HSL and adds the Rotation value divided by 360, so
/// a Rotation of 90 adds 0.25 to the hue, then rebuilds the colour with the original alpha. Clone
/// gives a new filter this filter's Rotation.
/// </summary>
internal class HueRotationFilter : ColorFilterBase
{
    private EffectValue rotation;

    public EffectValue Rotation
    {
        get
        {
            return this.rotation;
        }
        set
        {
            this.rotation = value;
        }
    }

    public override Color50 Apply(Color50 c)
    {
        HslColor hslColor = new HslColor(c);
        hslColor.Hue = hslColor.Hue + this.Rotation.Value() / 360.0;
        return new Color50(c.Alpha, hslColor.Argb);
    }

    public override Duplicable Clone()
    {
        HueRotationFilter obj = new HueRotationFilter();
        obj.Rotation = this.Rotation;
        return obj;
    }

    public HueRotationFilter()
    {
        this.rotation = new EffectValue();
    }
}
