/// <summary>
/// Adds 0.5 to the adapter's hue value, subtracting 1.0 when the sum exceeds 1.0, and returns the
/// resulting colour.
/// </summary>
internal class RoundingTransform : ElementFactoryBase
{
	public override ArgbColor RoundBounds(ArgbColor A_0)
	{
		BoundsAdapter adapter = new BoundsAdapter(A_0);
		double num = adapter.GetHue() + 0.5;
		if (num > 1.0)
		{
			num -= 1.0;
		}
		adapter.SetHue(num);
		return adapter.ToColor();
	}

	public override TransformBase CreateCopy()
	{
		return new RoundingTransform();
	}
}
