/*
 * Describes a disposable page renderer that reports its page count, width and load state. It also
 * produces a System.Drawing Bitmap and exposes a color space.
 */
using System;
using System.Drawing;

internal interface IPageRenderer : IVisualBase, IDisposable
{
	[System.Runtime.CompilerServices.SpecialName]
	int PageCount();

	[System.Runtime.CompilerServices.SpecialName]
	int Width();

	[System.Runtime.CompilerServices.SpecialName]
	bool IsLoaded();

	[System.Runtime.CompilerServices.SpecialName]
	Bitmap Render();

	[System.Runtime.CompilerServices.SpecialName]
	LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace ColorSpace();
}
