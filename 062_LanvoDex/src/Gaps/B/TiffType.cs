// The TIFF field data types (TIFF 6.0 spec, section 2; IFD from the TIFF technical notes), as the
// TIFF tag codec (ByteCodec, DeflateDecoder) names them. Written from those callers.
namespace LanvoDex.General.Render.Decode.Tiff.Enums
{
    internal enum TiffType
    {
        NOTYPE = 0,
        BYTE = 1,
        ASCII = 2,
        SHORT = 3,
        LONG = 4,
        RATIONAL = 5,
        SBYTE = 6,
        UNDEFINED = 7,
        SSHORT = 8,
        SLONG = 9,
        SRATIONAL = 10,
        FLOAT = 11,
        DOUBLE = 12,
        IFD = 13
    }
}
