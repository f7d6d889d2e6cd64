/// <summary>
/// Holds a spacing value and an item list. Items returns the live ArrayList, so callers add and
/// remove items on it directly.
/// </summary>
internal class SpacedItemList
{
	private float spacing;

	private System.Collections.ArrayList items = new System.Collections.ArrayList();

	[System.Runtime.CompilerServices.SpecialName]
	public System.Collections.ArrayList Items()
	{
		return items;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float Spacing()
	{
		return spacing;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Spacing(float value)
	{
		spacing = value;
	}
}
