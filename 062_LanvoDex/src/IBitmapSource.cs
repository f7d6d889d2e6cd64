/*
 * Renderable, disposable image source that reports its width and height, whether it is grayscale,
 * a System.Drawing Bitmap, its color space and an untyped tag object.
 */
using System.Drawing;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal interface IBitmapSource : IRenderable, System.IDisposable
{
	[System.Runtime.CompilerServices.SpecialName]
	int Width();

	[System.Runtime.CompilerServices.SpecialName]
	int Height();

	[System.Runtime.CompilerServices.SpecialName]
	bool IsGrayscale();

	[System.Runtime.CompilerServices.SpecialName]
	Bitmap Bitmap();

	[System.Runtime.CompilerServices.SpecialName]
	IColorSpace ColorSpace();

	object GetTag();
}
