// The PDF stream's data buffer setter under the name the image writer (062 PdfBitmap, CMYK data kept
// as encoded) calls.
using System.IO;
internal partial class PdfStream
{
    internal void SetBuffer(MemoryStream value) { Buffer = value; }
}
