/// <summary>
/// Exposes its properties as one Items2 collection.
/// </summary>
internal interface IPropertySource
{
	[System.Runtime.CompilerServices.SpecialName]
	Items2 Items();
}
