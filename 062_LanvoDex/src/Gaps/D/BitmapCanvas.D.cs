using System.Drawing;
using System.IO;

/// <summary>
/// The RGBA pixel canvas that image decoders fill pixel by pixel and read back as a PNG stream, under the
/// names its other callers use: 024 ImageDecoder2 calls it PixelCanvas (SetPixel/xqb, GetStream/xqc,
/// Dispose/xqa), 062 ImageDecoder names it PdfBitmap (SetPixel, ToStream, Dispose) and, in other parts,
/// PixelImageBuilder, FastBitmap, SimpleBitmap, PixelBuffer (SetPixel, GetPixel, ToStream, Release, ConvertToBmp).
/// </summary>
internal partial class BitmapCanvas
{
    public MemoryStream GetStream() { return ToMemoryStream(); }
    public MemoryStream ToStream() { return ToMemoryStream(); }
    public MemoryStream xqc() { return ToMemoryStream(); }

    // Releases the pixel data.
    public void Dispose() { Clear(); }
    public void Release() { Clear(); }
    // The canvas as an image file stream (a PNG; ImageDecoder.RenderRawImage/RenderBitmap return it).
    public MemoryStream ConvertToBmp() { return ToMemoryStream(); }
    public void xqa() { Clear(); }

    public void xqb(int x, int y, Color color) { SetPixel(x, y, color); }
    public void xqb(int x, int y, byte red, byte green, byte blue, byte alpha) { SetPixel(x, y, red, green, blue, alpha); }

    // 024 ImageDecoder2 set 1 (BitmapBuilder): hiy = SetPixel, hiz = ToStream, hjd = Release.
    public void hiy(int x, int y, byte red, byte green, byte blue, byte alpha) { SetPixel(x, y, red, green, blue, alpha); }
    public MemoryStream hiz() { return ToMemoryStream(); }
    public void hjd() { Clear(); }
}
