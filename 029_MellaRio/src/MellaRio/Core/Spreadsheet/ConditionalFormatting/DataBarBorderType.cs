/*
 * Data bar border choice: none (0) or solid (1).
 */
namespace MellaRio.Core.Spreadsheet.ConditionalFormatting
{
  internal enum DataBarBorderType
  {
    DataBarBorderNone,
    DataBarBorderSolid
  }
}
