/*
 * Adds a BmpOptions value, fixed at construction, to a BmpImage and returns it from GetOptions;
 * the constructor without a dpi uses 96.
 */
#pragma warning disable CS0612, CS0618

internal class BmpImageWithOptions : BmpImage, IBitmapSource
{
	public BmpImageWithOptions(int height, int width, BmpOptions options) : this(height, width, 96, options)
	{
	}

	public BmpImageWithOptions(int height, int width, int dpi, BmpOptions options) : base(height, width, dpi)
	{
		this.options = options;
	}

	public BmpOptions GetOptions()
	{
		return this.options;
	}

	private BmpOptions options;
}
