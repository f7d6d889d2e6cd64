// Written from its callers (062 RenderContext, BoundsCalculator2 META_SETROP2, 015 MetafilePlayer2): the MS-WMF BinaryRasterOperation enumeration (values from the spec), the members called.
namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    internal enum GdiBinaryRasterOperation
    {
        Nop = 0x000B,
        CopyPen = 0x000D
    }
}
