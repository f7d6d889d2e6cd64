/*
 * Names the two TIFF YCbCr chroma sample positions, using the tag values 1 and 2.
 */
namespace LanvoDex.General.Render.Decode.Tiff.Enums
{
    internal enum YCbCrPosition
    {

        CENTERED = 1,
        COSITED = 2
    }
}
