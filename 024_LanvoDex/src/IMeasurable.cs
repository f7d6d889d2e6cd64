/// <summary>
/// Exposes an ArrayList of items and a text layout as its properties.
/// </summary>
internal interface IMeasurable
{
	[System.Runtime.CompilerServices.SpecialName]
	System.Collections.ArrayList GetItems();

	[System.Runtime.CompilerServices.SpecialName]
	ITextLayout get_Properties();
}
