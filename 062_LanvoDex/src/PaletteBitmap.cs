/// <summary>
/// A BitmapWriter that also keeps an RgbColor given at construction and returns it through Palette.
/// The base class builds the header and pixels, with dpi defaulting to 96.
/// </summary>
class PaletteBitmap : BitmapWriter, IPaletteBitmap
{
    // Fields
    private RgbColor palette;

    // Methods
    public PaletteBitmap(int width, int height, RgbColor palette)
        : this(width, height, 0x60, palette)
    {
    }

    public PaletteBitmap(int width, int height, int dpi, RgbColor palette)
        : base(width, height, dpi)
    {
        this.palette = palette;
    }

    // Properties
    public RgbColor Palette
    {
        get
        {
            return this.palette;
        }
    }
}
