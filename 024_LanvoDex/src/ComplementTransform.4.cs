/// <summary>
/// Shifts the value an Accumulator reads from a color by half a unit, wrapping it back below one.
/// </summary>
internal class ComplementTransform : PixelTransform
{
	public override ColorValue Normalize(ColorValue color)
	{
		Accumulator accumulator = new Accumulator(color);
		double value = accumulator.GetValue() + 0.5;
		// Wraps the sum to at most 1.0: 0.7 gives 1.2, then 0.2, while 0.5 gives exactly 1.0,
		// which is kept.
		if (value > 1.0)
		{
			value--;
		}
		accumulator.SetValue(value);
		return accumulator.GetResult();
	}

	public override Filter Create()
	{
		return new ComplementTransform();
	}
}
