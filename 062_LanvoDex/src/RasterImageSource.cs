/*
 * Describes a raster image through abstract size, depth, format and kind queries. Subclasses fill
 * the shared pixel, mask and palette arrays, and the getters return those arrays unchanged.
 */
using System.Drawing;

internal abstract class RasterImageSource
{
	internal abstract Image GetImage();

	internal abstract int GetWidth();

	internal abstract int GetHeight();

	internal abstract int GetBitsPerPixel();

	internal abstract PdfPreset GetFormat();

	internal abstract bool IsAnimated();

	internal abstract bool IsIndexed();

	internal byte[] GetData()
	{
		return this.data;
	}

	internal byte[] GetMask()
	{
		return this.mask;
	}

	internal Color[] GetPalette()
	{
		return this.palette;
	}

	protected byte[] data;

	protected byte[] mask;

	protected Color[] palette;

	private Color color = Color.Empty;
}
