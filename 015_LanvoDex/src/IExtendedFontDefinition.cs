/// <summary>
/// Extends a font definition with an ObservableItemList descriptor and an inner IFontDefinition.
/// </summary>
internal interface IExtendedFontDefinition : IFontDefinition
{
	[System.Runtime.CompilerServices.SpecialName]
	ObservableItemList Descriptor();

	[System.Runtime.CompilerServices.SpecialName]
	IFontDefinition Definition();
}
