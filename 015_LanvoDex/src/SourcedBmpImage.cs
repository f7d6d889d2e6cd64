/*
 * Builds a BmpImage pixel buffer and keeps the ColorRgb passed at construction, exposing it
 * read-only through Source.
 */
using System.Drawing.Imaging;

internal class SourcedBmpImage : BmpImage, IImageSource
{
    ColorRgb source;

    /// <summary>
    /// Fixes resolution at 96 before chaining to the full constructor.
    /// </summary>
    public SourcedBmpImage( int width, int height, ColorRgb destFormat) : this(width, height, 96, destFormat)
    {
    }

    public SourcedBmpImage(
        int width, int height, int res, ColorRgb destFormat) : base(width, height, res)
    {
        source = destFormat;
    }


    public ColorRgb Source { get { return source; } }

}
