/// <summary>
/// Adds the filter's offset to the color's existing offset and returns a new color that keeps the
/// original component.
/// </summary>
internal class AdditiveProcessor : FilterBase
{
	public override Color Process(Color color)
	{
		OffsetValue offset = new OffsetValue(color);
		offset.SetValue(offset.GetValue() + GetOffset().GetValue());
		return new Color(color.GetComponent(), offset.ToComponent());
	}

	protected override FilterBase CreateNew()
	{
		return new AdditiveProcessor();
	}
}
