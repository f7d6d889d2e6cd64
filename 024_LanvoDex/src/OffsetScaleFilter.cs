/// <summary>
/// Scales the left edge by the scale value, rounds it, and passes it with the original bounds to a
/// new Bounds.
/// </summary>
internal class OffsetScaleFilter : BoundsFilter
{
	public override Bounds Apply(Bounds bounds)
	{
		return new Bounds(MathHelper.Round(bounds.GetLeft() * GetScale().GetValue()), bounds);
	}

	protected override BoundsFilter CreateCopy()
	{
		return new OffsetScaleFilter();
	}
}
