/*
 * Kinds of embedded image object, with Unknown at 0 as the default.
 */
namespace LanvoDex.Graphics.Images.Metafiles
{
	internal enum ObjectImageFormat
	{
		Unknown = 0,
		Bitmap = 1,
		Metafile = 2
	}
}
