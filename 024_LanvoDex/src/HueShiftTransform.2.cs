/// <summary>
/// Shifts a color by converting it to sprឿ, adding Hue.ᜂ() / 360 to its ᜂ value, and rebuilding a
/// um from the result.
/// </summary>
internal class HueShiftTransform : sprᬞ
{
    public agw Hue
    {
        get { return oru; }
        set { oru = value; }
    }

    public override um	ᜀ(um	color)
		{
		    sprឿ hsl = new sprឿ(color);
		    // For example, a Hue.ᜂ() of 90 adds 0.25.
		    hsl.ᜂ(hsl.ᜂ() + Hue.ᜂ() / 360.0);
		    return new um(color.ᜁ(), hsl.ᜁ());
		}
    public override sprᮀ	ᜆ()
		{
		    HueShiftTransform clone = new HueShiftTransform();
		    clone.Hue = Hue;
		    return clone;
		}
	public HueShiftTransform()
	{
		oru = new agw();
	}
}
