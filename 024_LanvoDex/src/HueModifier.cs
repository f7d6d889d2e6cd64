internal partial class HueModifier : CssValue2, ColorModifier
{
	public HueModifier()
	{
		// Starts with a rotation object so Transform never meets a null Rotation.
		this.rotation = new AngleValue();
	}

	public AngleValue Rotation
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

	public override ActionValue Transform(ActionValue color)
	{
		BoundsBuilder hsl = new BoundsBuilder(color);
		// Degrees are divided by 360, so hue is shifted in fractions of a full turn; 90° adds
		// 0.25.
		hsl.ShiftedHue = hsl.Hue + this.Rotation.Degrees / 360d;
		return new ActionValue(color.Alpha, hsl.ShiftedHue);
	}

	public override ColorModifier Clone()
	{
		HueModifier copy = new HueModifier();
		copy.Rotation = this.Rotation;
		return copy;
	}
}
