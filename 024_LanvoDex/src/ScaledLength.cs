/// <summary>
/// Scales the alpha of a color by the factor of this filter.
/// </summary>
internal class ScaledLength : ColorFilter
{
	public override ColorValue2 Scale(ColorValue2 color)
	{
		return new ColorValue2(color.GetR(), color.GetG(), color.GetB(), MathUtil.ToByte(color.GetA() * GetFactor().GetValue()));
	}

	protected override ColorFilter CreateCopy()
	{
		return new ScaledLength();
	}
}
