/// <summary>
/// Turns the hue of a Point2D half a turn through HslValue, wrapping above 1.0: 0.7 becomes 0.2.
/// </summary>
internal class RoundingTransform : ValueTransform
{
	public override Point2D RoundValue(Point2D value)
	{
		HslValue c = new HslValue(value);
		double num = c.GetHue() + 0.5;
		if (num > 1.0)
		{
			num -= 1.0;
		}
		c.SetHue(num);
		return c.ToPoint2D();
	}

	public override Transform CreateEmpty()
	{
		return new RoundingTransform();
	}
}
