/*
 * Seventeen RTF markup tokens covering document, group and table bounds, bold, italic, colours,
 * line ends and sub- and superscript.
 */
namespace MellaRio.Core.Spreadsheet
{
  public enum RtfTags
  {
    FontTableBegin,
    FontTableEnd,
    ColorTableStart,
    ColorTableEnd,
    BoldOn,
    BoldOff,
    ItalicOn,
    ItalicOff,
    RtfBegin,
    RtfEnd,
    GroupStart,
    GroupEnd,
    EndLine,
    ForeColor,
    BackColor,
    SubScript,
    SuperScript,
  }
}
