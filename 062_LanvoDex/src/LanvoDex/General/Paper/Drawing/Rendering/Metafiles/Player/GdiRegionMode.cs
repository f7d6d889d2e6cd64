/*
 * Region combine modes 1–5. And, Or and Xor use the same numbers as in EmfPlusRegionNodeDataType.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    internal enum GdiRegionMode
    {
        And = 0x00000001,
        Or = 0x00000002,
        Xor = 0x00000003,
        Diff = 0x00000004,
        Copy = 0x00000005
    }
}
