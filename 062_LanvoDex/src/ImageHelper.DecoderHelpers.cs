using System.Drawing;
using System.IO;

/// <summary>
/// The image helpers ImageDecoder calls while it turns a PDF image into a bitmap: the decoded mask applied as
/// alpha, the colour-key test of a /Mask range array, and the image read back from a pixel canvas's stream.
/// </summary>
internal partial class ImageHelper
{
    // mask: the decoded /SMask or /Mask image (alpha = mask value).
    internal static Image ApplyMask(Bitmap image, BitmapCanvas mask)
    {
        return MatrixHelper.ApplyCanvasMask(image, mask);
    }

    // decode: the /Mask colour-key ranges, min and max for each of the three components; a colour inside all
    // ranges is masked out (alpha 0). No ranges: opaque.
    internal static byte GetAlpha(byte red, byte green, byte blue, byte[] decode)
    {
        if (decode == null || decode.Length < 6)
        {
            return 255;
        }
        if (red >= decode[0] && red <= decode[1]
            && green >= decode[2] && green <= decode[3]
            && blue >= decode[4] && blue <= decode[5])
        {
            return 0;
        }
        return 255;
    }

    internal static Image LoadImage(Stream stream)
    {
        stream.Position = 0L;
        return Image.FromStream(stream);
    }
}
