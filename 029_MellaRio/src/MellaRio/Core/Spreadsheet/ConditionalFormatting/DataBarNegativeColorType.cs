/*
 * Negative data bar colour: its own colour (0) or the same as positive (1).
 */
namespace MellaRio.Core.Spreadsheet.ConditionalFormatting
{
  internal enum DataBarNegativeColorType
  {
    DataBarColor,
    DataBarSameAsPositive
  }
}
