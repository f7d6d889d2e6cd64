/*
 * Copies a whole seekable stream into a memory stream without moving the source's position, and
 * converts one CMYK sample to RGB bytes.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal partial class ImageHelper
{
    internal static MemoryStream CopyToMemory(Stream input)
    {
        if (input == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("䁘䝚䩜䭞䵠䙢䝤䱦䁨䕪", 0));
        }
        // The position is saved before the rewind and restored at the end, so the caller's stream
        // looks untouched. The returned stream is left positioned after its last written byte.
        long startPosition = input.Position;
        input.Seek(0L, SeekOrigin.Begin);
        MemoryStream result = new MemoryStream((int)input.Length);
        byte[] chunk = new byte[0x800];
        int read;
        do
        {
            read = input.Read(chunk, 0, 0x800);
            result.Write(chunk, 0, read);
        }
        while (read >= 0x800);
        input.Seek(startPosition, SeekOrigin.Begin);
        return result;
    }

    public static void CmykToRgb(byte cyan, byte magenta, byte yellow, byte black, out byte red, out byte green, out byte blue)
    {
        float c = (cyan)/255f;
        float m = (magenta)/255f;
        float y = (yellow)/255f;
        float k = (black)/255f;
        float r = (c*(1f - k)) + k;
        float g = (m*(1f - k)) + k;
        float b = (y*(1f - k)) + k;
        // The colour is inverted back to 0..255, and 0.5 is added so the byte cast rounds to
        // nearest. For example, c=0 and k=0 give r=0, then 255.5, then 255; k=255 gives r=1, then
        // 0.5, then 0.
        r = ((1f - r)*255f) + 0.5f;
        g = ((1f - g)*255f) + 0.5f;
        b = ((1f - b)*255f) + 0.5f;
        red = (byte) r;
        green = (byte) g;
        blue = (byte) b;
    }
}
