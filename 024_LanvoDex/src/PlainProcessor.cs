/// <summary>
/// Overwrites the color's offset with the filter's offset, discarding the original value but
/// keeping the color's component.
/// </summary>
internal class PlainProcessor : FilterBase
{
	public override Color Process(Color color)
	{
		OffsetValue offset = new OffsetValue(color);
		offset.SetValue(GetOffset().GetValue());
		return new Color(color.GetComponent(), offset.ToComponent());
	}

	protected override FilterBase CreateNew()
	{
		return new PlainProcessor();
	}
}
