/// <summary>
/// Adds 0.5 to the value ColorChannel reads from the colour and subtracts 1 when the sum exceeds 1,
/// so 0.7 becomes 0.2 while 0.5 becomes exactly 1.0.
/// </summary>
internal class RoundingAdjuster : ValueTransformBase
{
	public override ColorValue Transform(ColorValue color)
	{
		ColorChannel channel = new ColorChannel(color);
		double value = channel.GetValue() + 0.5;
		if (value > 1.0)
		{
			value -= 1.0;
		}
		channel.SetValue(value);
		return channel.ToColor();
	}

	public override Effect CreateCopy()
	{
		return new RoundingAdjuster();
	}

	public RoundingAdjuster()
	{
	}
}
