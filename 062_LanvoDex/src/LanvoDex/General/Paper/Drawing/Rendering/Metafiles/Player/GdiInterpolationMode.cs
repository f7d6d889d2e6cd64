// The EMF+ interpolation mode (MS-EMFPLUS 2.1.1.16 InterpolationMode), written from its callers: the metafile player state
// 062 RenderContext (its InterpolationMode slot, reset to Default) beside the other Gdi* player enums of this namespace.
namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    internal enum GdiInterpolationMode
    {
        Default = 0x00,
        LowQuality = 0x01,
        HighQuality = 0x02,
        Bilinear = 0x03,
        Bicubic = 0x04,
        NearestNeighbor = 0x05,
        HighQualityBilinear = 0x06,
        HighQualityBicubic = 0x07,
    }
}
