/*
 * Data bar axis placement: automatic, midpoint or none, numbered 0 to 2.
 */
namespace MellaRio.Core.Spreadsheet.ConditionalFormatting
{
    public enum DataBarAxisPosition
    {
        DataBarAxisAutomatic,
        DataBarAxisMidpoint,
        DataBarAxisNone
    }
}
