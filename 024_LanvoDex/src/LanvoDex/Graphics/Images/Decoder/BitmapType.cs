/*
 * Names each bitmap variant as a header version (2, 3 or 4) combined with a bit depth; version 2
 * has no 16- or 32-bit members.
 */
namespace LanvoDex.Graphics.Images.Decoder
{
    internal enum BitmapType
    {
        Version2_1Bit,
        Version2_4Bit,
        Version2_8Bit,
        Version2_24Bit,
        Version3_1Bit,
        Version3_4Bit,
        Version3_8Bit,
        Version3_16Bit,
        Version3_24Bit,
        Version3_32Bit,
        Version4_1Bit,
        Version4_4Bit,
        Version4_8Bit,
        Version4_16Bit,
        Version4_24Bit,
        Version4_32Bit
    }
}
