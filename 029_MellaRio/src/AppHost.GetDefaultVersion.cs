// Written from its callers: XlsWorkbook.SetPaletteColor CreateFont(Font) (a workbook font over a native
// font, the reverse of XlsFont.GenerateNativeFont) and the XML-open constructor of XlsWorkbook.InitializeCollections (the version a
// workbook takes when its file names none: the one the application's Add/Open give new workbooks).
using System.Drawing;
using MellaRio;
using MellaRio.Core.Spreadsheet;

internal partial class AppHost
{
    internal ExcelVersion GetDefaultVersion()
    {
        return ExcelVersion.Version97to2003;
    }

    internal XlsFont CreateFont(object owner, Font nativeFont)
    {
        XlsFont font = CreateFont(owner);
        font.FontName = nativeFont.Name;
        font.Size = nativeFont.SizeInPoints;
        font.IsBold = nativeFont.Bold;
        font.IsItalic = nativeFont.Italic;
        font.IsStrikethrough = nativeFont.Strikeout;
        font.Underline = nativeFont.Underline ? FontUnderlineType.Single : FontUnderlineType.None;
        return font;
    }
}
