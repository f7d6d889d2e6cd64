// Written from their callers:
// - SheetXmlWriter9.WriteRows WriteCell (a data validation's IME mode, SharedFormula.Style, written when not the default): the text of
//   the CellStyle13 IME mode codes ([MS-XLS] DV mdImeMode), the reverse of ParseNumberFormat (in another partial, which
//   WorksheetReader6.ReadFormat reads the attribute with); ECMA-376 ST_DataValidationImeMode;
// - SheetXmlWriter4 (the table part's type, SheetRegion.Host(), written when not the default): the source type of the table
//   as NodeReader reads it ([MS-XLSB] BrtBeginList lt through ContentTypeCatalog.SortOrderFromCode: 0 range and 1 list give
//   Policy0, 2 XML map Policy2, 3 query table Policy3); ECMA-376 ST_TableType, default worksheet.
internal partial class EnumTextConverter2
{
    internal static string StyleToName(CellStyle13 value)
    {
        switch (value)
        {
            case CellStyle13.On:
                return "on";
            case CellStyle13.Off:
                return "off";
            case CellStyle13.Disable:
                return "disabled";
            case CellStyle13.Hiragana:
                return "hiragana";
            case CellStyle13.FullKatakana:
                return "fullKatakana";
            case CellStyle13.HalfKatakana:
                return "halfKatakana";
            case CellStyle13.FullAlpha:
                return "fullAlpha";
            case CellStyle13.HalfAlpha:
                return "halfAlpha";
            case CellStyle13.FullHangul:
                return "fullHangul";
            case CellStyle13.HalfHangul:
                return "halfHangul";
            default:
                return "noControl";
        }
    }

    internal static string ToText(RecalcPolicy value)
    {
        switch (value)
        {
            case RecalcPolicy.Policy2:
                return "xml";
            case RecalcPolicy.Policy3:
                return "queryTable";
            default:
                return "worksheet";
        }
    }
}
