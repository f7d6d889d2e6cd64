/// <summary>
/// Keeps left, top and width, and replaces only the height with its rounded product with the scale
/// value; CreateCopy returns a fresh instance.
/// </summary>
internal class XScaleFilter : BoundsFilter
{
	public override Bounds Apply(Bounds bounds)
	{
		return new Bounds(bounds.GetLeft(), bounds.GetTop(), bounds.GetWidth(), MathHelper.Round(bounds.GetHeight() * GetScale().GetValue()));
	}

	protected override BoundsFilter CreateCopy()
	{
		return new XScaleFilter();
	}
}
