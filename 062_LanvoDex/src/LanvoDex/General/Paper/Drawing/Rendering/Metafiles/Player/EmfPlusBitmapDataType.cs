/*
 * Tells whether EMF+ bitmap data holds raw pixels (0) or a compressed image stream (1).
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    internal enum EmfPlusBitmapDataType
    {
        BitmapDataTypePixel = 0x00000000,
        BitmapDataTypeCompressed = 0x00000001
    }
}
