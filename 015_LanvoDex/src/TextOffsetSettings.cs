/// <summary>
/// A settings element built from a Fill2 that carries one Coordinate2 offset, which starts at 0.0.
/// </summary>
internal class TextOffsetSettings : Element3
{
	private Coordinate2 offset = new Coordinate2(0.0);

	public TextOffsetSettings(Fill2 fill)
		: base(fill)
	{
	}

	public Coordinate2 Offset
	{
		get { return offset; }
		set { offset = value; }
	}
}
