/// <summary>
/// Sets the hue to Rotation.ᜂ() divided by 360 and does not add it to the old hue, so 90 gives
/// 0.25; Clone copies Rotation.
/// </summary>
class HueRotationFilter : ChildItem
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

	public override Color2 Apply(Color2 color)
	{
		HslColor2 hsl = new HslColor2(color);
		hsl.Hue = Rotation.ᜂ() / 360.0;
		return new Color2(color.ᜁ(), hsl.ToRgb());
	}

	public override ColorItem Clone()
	{
		HueRotationFilter clone = new HueRotationFilter();
		clone.Rotation = Rotation;
		return clone;
	}
}
