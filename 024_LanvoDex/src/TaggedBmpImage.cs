/// <summary>
/// BmpImage that also carries a ColorValue4 given at construction and returns it unchanged through
/// Options. The three-argument constructor passes 96 dpi to the base class.
/// </summary>
internal class TaggedBmpImage : BmpImage, IBitmapSource
{
    ColorValue4 options;
    public TaggedBmpImage(int width, int height, ColorValue4 pixelGeter)
        : this(width, height, 96, pixelGeter)
    {
    }
    public TaggedBmpImage(int width, int height, int dpi, ColorValue4 pixelGeter)
        : base(width, height, dpi)
    {
        this.options = pixelGeter;
    }
    #region Public Methods

    public ColorValue4 Options
    {
        get
        {
            return options;
        }
    }
    #endregion
}
