/*
 * Image file formats for the view layer, with Bmp at 0 as the default.
 */
namespace LanvoDex.General.Render.ViewLayer.IndependentLayer
{
	internal enum ImageFormat
	{
		Bmp,
		Emf,
		Jpeg,
		Gif,
		Png,
		Mac,
	}
}
