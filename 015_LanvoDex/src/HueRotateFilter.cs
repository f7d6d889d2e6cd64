/// <summary>
/// Sets a color's hue to Angle as a fraction of a full turn through BoxAdjuster, keeping alpha, so
/// 90 degrees gives 0.25; Clone copies Angle.
/// </summary>
internal class HueRotateFilter : ColorFilterBase
{
	// Fields
	private HueAngle m_angle;

	public HueAngle Angle
	{
		get
		{
			return m_angle;
		}
		set
		{
			m_angle = value;
		}
	}

	public override ArgbColor Apply(ArgbColor color)
	{
		BoxAdjuster adjuster = new BoxAdjuster(color);
		adjuster.Hue = Angle.Degrees / 360d;
		return new ArgbColor(color.Alpha, adjuster.ToRgb());
	}

	public override ColorFilterCopy Clone()
	{
		HueRotateFilter copy = new HueRotateFilter();
		copy.Angle = Angle;
		return copy;
	}
}
