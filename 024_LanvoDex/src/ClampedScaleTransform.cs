/// <summary>
/// Multiplies the three channels after yfi by ide().afes(), each passed through UnitConverter.rdy,
/// then ColorConvert.afxb with bounds 0.0 and 1.0, then rdy again; yfi is copied unchanged into the
/// new color.
/// </summary>
internal class ClampedScaleTransform : ColorEffect
{
	public ClampedScaleTransform()
	{
	}

	public ClampedScaleTransform(ScaleSettings settings)
	{
		idf(settings);
	}

	public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor color)
	{
		int red = ScaleChannel(color.yfj());
		int green = ScaleChannel(color.yfk());
		int blue = ScaleChannel(color.yfl());
		return new ArgbColor(color.yfi(), red, green, blue);
	}

	private int ScaleChannel(int channel)
	{
		double val = UnitConverter.rdy(channel);
		val *= ide().afes();
		return UnitConverter.rdy(ColorConvert.afxb(val, 0.0, 1.0));
	}

	protected override ColorEffect __n4e07408562bedb8b60ce05c1()
	{
		return new ClampedScaleTransform();
	}
}
