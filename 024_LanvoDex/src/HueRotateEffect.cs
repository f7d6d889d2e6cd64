/// <summary>
/// Shifts a color's hue by Angle and can produce a copy carrying the same angle.
/// </summary>
internal class HueRotateEffect : eg
{
	public azj Angle
	{
		get
		{
			return tep;
		}
		set
		{
			tep = value;
		}
	}

	public override aeq ᜀ(aeq color)
	{
		spr៓ hsl = new spr៓(color);
		// The angle is divided by 360 before being added, so an angle of 90 adds 0.25.
		hsl.ᜂ(hsl.ᜂ() + Angle.ᜂ() / 360.0);
		return new aeq(color.ᜁ(), hsl.ᜁ());
	}

	public override sprᯓ ᜋ()
	{
		HueRotateEffect copy = new HueRotateEffect();
		copy.Angle = Angle;
		return copy;
	}

	public HueRotateEffect()
	{
		tep = new azj();
	}
}
