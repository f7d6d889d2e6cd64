internal partial class HueShiftFilter : PathTransformBase
{
	public Angle Offset
	{
		get
		{
			return offset;
		}
		set
		{
			offset = value;
		}
	}

	public override ArgbColor GetBrush(ArgbColor color)
	{
		HslColor hsl = new HslColor(color);
		// Adds Offset's gradians over 360 to the hue: 90 gradians adds 0.25.
		hsl.Hue(hsl.Hue() + Offset.Gradians() / 360.0);
		// Keeps the input alpha; RGB comes from the shifted HSL.
		return new ArgbColor(color.Alpha(), hsl.ToRgb());
	}

	public override ColorTransform Clone()
	{
		HueShiftFilter copy = new HueShiftFilter();
		copy.Offset = Offset;
		return copy;
	}

	public HueShiftFilter()
	{
		offset = new Angle();
	}
}
