/// <summary>
/// Supplies an array of ItemSequence entries and an ITextLayoutInfo.
/// </summary>
internal interface IRangeProvider
{
	[System.Runtime.CompilerServices.SpecialName]
	ItemSequence[] Items();

	[System.Runtime.CompilerServices.SpecialName]
	ITextLayoutInfo Layout();
}
