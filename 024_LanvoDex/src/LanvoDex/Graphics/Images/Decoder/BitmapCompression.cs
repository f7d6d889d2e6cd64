/*
 * Names the bitmap compression kinds: uncompressed RGB, 8- and 4-bit run-length encoding, or
 * bitfields.
 */
namespace LanvoDex.Graphics.Images.Decoder
{
    internal enum BitmapCompression
    {
        RGB,
        RunlengthEncoding8,
        RunlengthEncoding4,
        Bitfield
    }
}
