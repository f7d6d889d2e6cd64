using LanvoDex.General.Render.ViewLayer.IndependentLayer;

/// <summary>
/// Reports whether a color space is indexed or device-based, and gives its base IColorSpace.
/// </summary>
internal interface IColorSpaceInfo
{
	[System.Runtime.CompilerServices.SpecialName]
	bool IsIndexed();

	[System.Runtime.CompilerServices.SpecialName]
	bool IsDevice();

	IColorSpace Base();
}
