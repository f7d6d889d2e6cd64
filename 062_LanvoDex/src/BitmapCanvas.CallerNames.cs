using System.Drawing;
using System.IO;

/// <summary>
/// The RGBA pixel canvas that image decoders fill pixel by pixel and read back as a PNG stream, under the
/// names its other callers use: 062 ImageDecoder names it PdfBitmap (SetPixel, ToStream, Dispose) and, in other parts,
/// PixelImageBuilder, FastBitmap, SimpleBitmap, PixelBuffer (SetPixel, GetPixel, ToStream, Release, ConvertToBmp).
/// </summary>
internal partial class BitmapCanvas
{
    public MemoryStream GetStream() { return ToMemoryStream(); }
    public MemoryStream ToStream() { return ToMemoryStream(); }

    // Releases the pixel data.
    public void Dispose() { Clear(); }
    public void Release() { Clear(); }
    // The canvas as an image file stream (a PNG; ImageDecoder.RenderRawImage/RenderBitmap return it).
    public MemoryStream ConvertToBmp() { return ToMemoryStream(); }
}
