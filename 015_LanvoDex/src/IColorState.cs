/// <summary>
/// Reports enabled and active flags and supplies an IColorSpace for color operations.
/// </summary>
internal interface IColorState
{
	[System.Runtime.CompilerServices.SpecialName]
	bool IsEnabled();

	[System.Runtime.CompilerServices.SpecialName]
	bool IsActive();

	LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace ColorSpace();
}
