/// <summary>
/// Raster source of integer width and height with its raw byte data.
/// </summary>
internal interface IRasterSource
{
	[System.Runtime.CompilerServices.SpecialName]
	int Width();

	[System.Runtime.CompilerServices.SpecialName]
	int Height();

	[System.Runtime.CompilerServices.SpecialName]
	byte[] Data();
}
