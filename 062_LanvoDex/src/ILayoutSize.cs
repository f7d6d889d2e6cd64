/// <summary>
/// Exposes a layout width and height as double values.
/// </summary>
internal interface ILayoutSize
{
	[System.Runtime.CompilerServices.SpecialName]
	double Width();

	[System.Runtime.CompilerServices.SpecialName]
	double Height();
}
