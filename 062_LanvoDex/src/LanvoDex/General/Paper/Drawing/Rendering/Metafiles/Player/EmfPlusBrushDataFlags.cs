/*
 * Optional-data flags of an EMF+ brush record. Each member is a distinct bit, and a set bit says
 * the matching optional field is present.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    internal enum EmfPlusBrushDataFlags
    {
        BrushDataPath = 0x00000001,
        BrushDataTransform = 0x00000002,
        BrushDataPresetColors = 0x00000004,
        BrushDataBlendFactorsH = 0x00000008,
        BrushDataBlendFactorsV = 0x00000010,
        BrushDataFocusScales = 0x00000040,
        BrushDataIsGammaCorrected = 0x00000080,
        BrushDataDoNotTransform = 0x00000100
    }
}
