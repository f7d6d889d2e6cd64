/// <summary>
/// Holds a scale factor, starting at 1, and builds a ScaledResource from that scale's value
/// whenever a scaled view is requested.
/// </summary>
internal class ScaledFont : PaintSource
{
	private ScaledValue scale;

	public ScaledValue Scale
	{
		get
		{
			return scale;
		}
		set
		{
			scale = value;
		}
	}

	public override PaintTarget CreateScaledView()
	{
		return new ScaledResource(scale.Value);
	}

	public ScaledFont()
	{
		scale = ScaledValue.FromValue(1d);
	}
}
