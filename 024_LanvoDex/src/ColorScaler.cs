/// <summary>
/// Scales the last three color components by a factor from the settings, clamps each to 0..1, and
/// copies the first component unchanged.
/// </summary>
internal class ColorScaler : TransformBase
{
	public ColorScaler()
	{

	}

	public ColorScaler(ScaleSettings gamma)
	{
		fmi(gamma);
	}

	public override Color2 __n4e07408562bedb8b60ce05c1(Color2 c)
	{
		int r = ScaleChannel(c.qpm());
		int g = ScaleChannel(c.qpn());
		int b = ScaleChannel(c.qpo());
		return new Color2(c.qpl(), r, g, b);
	}

	private int ScaleChannel(int c)
	{
		double dbValue = ChannelMath.kwn(c);

		dbValue *= fmh().wkr();

		return ChannelMath.kwn(MathHelper.wye(dbValue, 0d, 1d));
	}

	protected override TransformBase __n4e07408562bedb8b60ce05c1()
	{
		// Uses the parameterless constructor, so fmi is not called on the new instance.
		return new ColorScaler();
	}
}
