/*
 * EMF+ measurement units 0–6. They share numbers with GdiGraphicsUnit, so a cast maps each unit to
 * its counterpart.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    internal enum EmfPlusUnitType : int
    {
        UnitTypeWorld = 0x00000000,
        UnitTypeDisplay = 0x00000001,
        UnitTypePixel = 0x00000002,
        UnitTypePoint = 0x00000003,
        UnitTypeInch = 0x00000004,
        UnitTypeDocument = 0x00000005,
        UnitTypeMillimeter = 0x00000006
    }
}
