/*
 * Text direction: by context (0), left-to-right (1) or right-to-left (2).
 */
namespace MellaRio.Core.Spreadsheet.ConditionalFormatting
{
  internal enum TextDirectionType
  {
    Context,
    LeftToRight,
    RightToLeft
  }
}
