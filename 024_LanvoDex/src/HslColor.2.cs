internal partial class HslColor : ColorValue
{
	public Percentage Saturation
	{
		get
		{
			return saturation;
		}
		set
		{
			saturation = value;
		}
	}

	public Percentage Lightness
	{
		get
		{
			return lightness;
		}
		set
		{
			lightness = value;
		}
	}

	public Angle Hue
	{
		get
		{
			return hue;
		}
		set
		{
			hue = value;
		}
	}

	public override Link Clone()
	{
		HslColor copy = new HslColor();
		copy.Saturation = Saturation;
		copy.Lightness = Lightness;
		copy.Hue = Hue;
		CopyTo(copy);
		return copy;
	}

	protected override ArgbColor ToColor(NodeQuery query)
	{
		// Hue degrees are scaled to a fraction before conversion, e.g. 180 degrees becomes 0.5 and
		// 90 becomes 0.25.
		HslConverter converter = new HslConverter(Hue.Degrees / 360.0, Saturation.Value, Lightness.Value);
		return converter.ToRgb();
	}

	/// <summary>
	/// Setting all three fields here means ToColor can read Hue, Saturation and Lightness on a new
	/// instance, with saturation and lightness starting at 0.
	/// </summary>
	public HslColor()
	{
		hue = new Angle();
		lightness = new Percentage(0.0);
		saturation = new Percentage(0.0);
	}
}
