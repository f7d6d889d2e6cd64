/// <summary>
/// Gets and sets a ShapeContainer2 and exposes a RunProperties source through accessor-style
/// methods.
/// </summary>
internal interface IAttributeSource
{
	[System.Runtime.CompilerServices.SpecialName]
	ShapeContainer2 Attributes();

	[System.Runtime.CompilerServices.SpecialName]
	RunProperties Source();

	void Attributes(ShapeContainer2 container);
}
