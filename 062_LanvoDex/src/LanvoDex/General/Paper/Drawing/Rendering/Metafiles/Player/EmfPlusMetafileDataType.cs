/*
 * Type codes of a metafile embedded in EMF+ image data. Numbering starts at 1, so 0 matches no
 * member.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    internal enum EmfPlusMetafileDataType
    {
        Wmf = 0x00000001,
        WmfPlaceable = 0x00000002,
        Emf = 0x00000003,
        EmfPlusOnly = 0x00000004,
        EmfPlusDual = 0x00000005
    }
}
