/*
 * Optional-data flags of an EMF+ pen record. Each member is a distinct bit from 0x1 to 0x1000, and
 * a set bit marks that its optional field is present; for example 0x3 means a transform and a
 * start cap follow.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    internal enum EmfPlusPenDataFlags
    {
        PenDataTransform = 0x00000001,
        PenDataStartCap = 0x00000002,
        PenDataEndCap = 0x00000004,
        PenDataJoin = 0x00000008,
        PenDataMiterLimit = 0x00000010,
        PenDataLineStyle = 0x00000020,
        PenDataDashedLineCap = 0x00000040,
        PenDataDashedLineOffset = 0x00000080,
        PenDataDashedLine = 0x00000100,
        PenDataNonCenter = 0x00000200,
        PenDataCompoundLine = 0x00000400,
        PenDataCustomStartCap = 0x00000800,
        PenDataCustomEndCap = 0x00001000
    }
}
