/// <summary>
/// Base for elements that hold a settable ColorValue2 parent reference.
/// </summary>
internal abstract class ElementBase3
{
	private ColorValue2 parent;

	public ColorValue2 GetParent()
	{
		return parent;
	}

	public void SetParent(ColorValue2 value)
	{
		parent = value;
	}

	protected ElementBase3()
	{
	}
}
