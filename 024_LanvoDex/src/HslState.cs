internal partial class HslState : StateBase
{
	public Fraction Saturation
	{
		get { return saturation; }
		set { saturation = value; }
	}

	public Fraction Brightness
	{
		get { return brightness; }
		set { brightness = value; }
	}

	public Hue Hue
	{
		get { return hue; }
		set { hue = value; }
	}

	public override Snapshot Duplicate()
	{
		HslState copy = new HslState();
		copy.Saturation = Saturation;
		copy.Brightness = Brightness;
		copy.Hue = Hue;
		// Base-class state is copied after the three HSL fields are set on the clone.
		CopyStateTo(copy);
		return copy;
	}

	protected override Color Evaluate(EvalContext context)
	{
		// Hue in degrees is divided by 360 to get a 0–1 fraction, so 180 degrees becomes 0.5,
		// while saturation and brightness pass through as doubles.
		return new HslColor(Hue.ToDegrees() / 360.0, Saturation.ToDouble(), Brightness.ToDouble()).ToColor();
	}

	public HslState()
	{
		this.hue = new Hue();
		// A new state starts with zero brightness and zero saturation.
		this.brightness = new Fraction(0.0);
		this.saturation = new Fraction(0.0);
	}
}
