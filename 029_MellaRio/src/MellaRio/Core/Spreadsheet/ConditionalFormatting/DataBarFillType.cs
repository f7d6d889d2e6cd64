/*
 * Data bar fill choice: solid (0) or gradient (1).
 */
namespace MellaRio.Core.Spreadsheet.ConditionalFormatting
{
    public enum DataBarFillType
    {
        DataBarFillSolid,
        DataBarFillGradient
    }
}
