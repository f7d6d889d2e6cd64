using System.Drawing;

/// <summary>
/// Base for image data. Subclasses report size, stride, format, alpha and indexing, and fill the
/// protected pixel, palette-index and palette arrays.
/// </summary>
internal abstract class RasterData
{
	protected byte[] pixelData;

	protected byte[] paletteIndices;

	protected Color[] palette;

	internal abstract Image Preview { get; }

	internal abstract int Width { get; }

	internal abstract int Height { get; }

	internal abstract int Stride { get; }

	internal abstract StandardAction Format { get; }

	internal abstract bool HasAlpha { get; }

	internal abstract bool IsIndexed { get; }

	/// <summary>
	/// The getters return the arrays themselves, not copies, so a caller's edits change this
	/// object's data.
	/// </summary>
	internal byte[] PixelData
	{
		get
		{
			return pixelData;
		}
	}

	internal byte[] PaletteIndices
	{
		get
		{
			return paletteIndices;
		}
	}

	internal Color[] Palette
	{
		get
		{
			return palette;
		}
	}

	protected RasterData()
	{
	}
}
