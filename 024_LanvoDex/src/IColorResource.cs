/// <summary>
/// Reports a color resource's transparency, its initialization state and its color space.
/// </summary>
internal interface IColorResource
{
	[System.Runtime.CompilerServices.SpecialName]
	bool IsTransparent();

	[System.Runtime.CompilerServices.SpecialName]
	bool IsInitialized();

	LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace GetColorSpace();
}
