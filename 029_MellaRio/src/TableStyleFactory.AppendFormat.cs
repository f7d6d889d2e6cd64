// Written from its twin: the pivot table styles Medium23 to Medium28 and Dark1, Dark3, Dark17 to Dark28 that
// NamedItemCollection3.CreateByCode asks TableStyleFactory for and no TableStyleFactory half holds. ObjectNameCollection
// .CreateByCategory, the twin switch over the same 85 styles, builds them with ChartStyleFactory (the NamedStyle over
// WorkbookContext of the table styles that TableStyle over Workbook2 renders; the built pairs, e.g. CreateBandedRowStyle and
// BuildSeriesOne, match format for format); these are those builders over Workbook2, each entry at the same element code.
using MellaRio.Core.Spreadsheet.Collections;

internal partial class TableStyleFactory
{
    private static CellFormat7 AppendFormat(Workbook2 workbook, CellFormat7[] formats, ref int count)
    {
        CellFormat7 format = new CellFormat7(workbook);
        formats[count++] = format;
        return format;
    }

    internal static TableStyle CreateLineChartTemplate(Workbook2 workbook)
    {
        CellFormat7 fillStyle;
        var fillStyles = new CellFormat7[10];
        var id = 0;

        fillStyle = new CellFormat7(workbook);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.499984740745262);
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 0, -0.249977111117893);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 0, -0.249977111117893);

        fillStyle = new CellFormat7(workbook);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

        fillStyle = new CellFormat7(workbook);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

        fillStyle = new CellFormat7(workbook);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

        fillStyle = new CellFormat7(workbook);
        fillStyles[id++] = fillStyle;
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 0, -0.249977111117893);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 0, -0.249977111117893);

        fillStyle = new CellFormat7(workbook);
        fillStyles[id++] = fillStyle;
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 0, -0.249977111117893);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 0, -0.249977111117893);

        fillStyle = new CellFormat7(workbook);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.499984740745262);
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 0, -0.249977111117893);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 0, -0.249977111117893);

        fillStyle = new CellFormat7(workbook);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.499984740745262);

        fillStyle = new CellFormat7(workbook);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.499984740745262);
        fillStyle.SetCustomValue(0, spr2268.adhc, FormulaErrorKind.Theme, 0, 0d);

        fillStyle = new CellFormat7(workbook);
        fillStyles[id++] = fillStyle;
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.499984740745262);
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 0, -0.1499984740745262);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 0, -0.1499984740745262);
        fillStyle.SetCustomValue(8, spr2268.adhc, FormulaErrorKind.Theme, 0, 0d);

        var gradients = new TableStyle(workbook.fhi(), "CustomGradients");
        gradients.ldl((TableStyleElementType)CommentKind.WholeTable, 1, fillStyles[9]);
        gradients.ldl((TableStyleElementType)CommentKind.FirstHeaderCell, 1, fillStyles[8]);
        gradients.ldl((TableStyleElementType)CommentKind.HeaderCell, 1, fillStyles[7]);
        gradients.ldl((TableStyleElementType)CommentKind.SecondColumnStripe, 1, fillStyles[6]);
        gradients.ldl((TableStyleElementType)CommentKind.SecondRowStripe, 1, fillStyles[5]);
        gradients.ldl((TableStyleElementType)CommentKind.LastColumn, 1, fillStyles[4]);
        gradients.ldl((TableStyleElementType)CommentKind.BlankRow, 1, fillStyles[3]);
        gradients.ldl((TableStyleElementType)CommentKind.FirstColumnSubheading, 1, fillStyles[2]);
        gradients.ldl((TableStyleElementType)CommentKind.ThirdRowSubheading, 1, fillStyles[1]);
        gradients.ldl((TableStyleElementType)CommentKind.HeaderRow, 1, fillStyles[0]);

        return gradients;
    }

    internal static TableStyle CreateAreaChartTemplate(Workbook2 workbook)
    {
        CellFormat7 fillStyle;
        var fillStyles = new CellFormat7[10];
        var id = 0;

        fillStyle = new CellFormat7(workbook);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 4, -0.249977111117893);
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 4, 0.5999938962981048);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 4, 0.5999938962981048);

        fillStyle = new CellFormat7(workbook);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

        fillStyle = new CellFormat7(workbook);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

        fillStyle = new CellFormat7(workbook);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

        fillStyle = new CellFormat7(workbook);
        fillStyles[id++] = fillStyle;
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 4, 0.5999938962981048);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 4, 0.5999938962981048);

        fillStyle = new CellFormat7(workbook);
        fillStyles[id++] = fillStyle;
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 4, 0.5999938962981048);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 4, 0.5999938962981048);

        fillStyle = new CellFormat7(workbook);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 4, -0.249977111117893);
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 4, 0.5999938962981048);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 4, 0.5999938962981048);

        fillStyle = new CellFormat7(workbook);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 4, -0.249977111117893);

        fillStyle = new CellFormat7(workbook);
        fillStyles[id++] = fillStyle;
        fillStyle.Rules().vjc(true);
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 4, -0.249977111117893);
        fillStyle.SetCustomValue(0, spr2268.adhc, FormulaErrorKind.Theme, 0, 0d);

        fillStyle = new CellFormat7(workbook);
        fillStyles[id++] = fillStyle;
        fillStyle.SetRangeValue(0, FormulaErrorKind.Theme, 4, -0.249977111117893);
        fillStyle.PatternKind(FillPattern3.Solid);
        fillStyle.SetRangeValue(1, FormulaErrorKind.Theme, 4, 0.7999816888943144);
        fillStyle.SetRangeValue(2, FormulaErrorKind.Theme, 4, 0.7999816888943144);
        fillStyle.SetCustomValue(8, spr2268.adhc, FormulaErrorKind.Theme, 0, 0d);

        var gradients = new TableStyle(workbook.fhi(), "CustomGradients");
        gradients.ldl((TableStyleElementType)CommentKind.WholeTable, 1, fillStyles[9]);
        gradients.ldl((TableStyleElementType)CommentKind.FirstHeaderCell, 1, fillStyles[8]);
        gradients.ldl((TableStyleElementType)CommentKind.HeaderCell, 1, fillStyles[7]);
        gradients.ldl((TableStyleElementType)CommentKind.SecondColumnStripe, 1, fillStyles[6]);
        gradients.ldl((TableStyleElementType)CommentKind.SecondRowStripe, 1, fillStyles[5]);
        gradients.ldl((TableStyleElementType)CommentKind.LastColumn, 1, fillStyles[4]);
        gradients.ldl((TableStyleElementType)CommentKind.BlankRow, 1, fillStyles[3]);
        gradients.ldl((TableStyleElementType)CommentKind.FirstColumnSubheading, 1, fillStyles[2]);
        gradients.ldl((TableStyleElementType)CommentKind.ThirdRowSubheading, 1, fillStyles[1]);
        gradients.ldl((TableStyleElementType)CommentKind.HeaderRow, 1, fillStyles[0]);

        return gradients;
    }

    internal static TableStyle CreateFirstStyle(Workbook2 workbook)
    {
        CellFormat7 format = null;
        CellFormat7[] formats = new CellFormat7[10];
        int count = 0;
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 5, -0.249977111117893);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 5, 0.5999938962981048);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 5, 0.5999938962981048);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.0);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.0);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.0);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 5, 0.5999938962981048);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 5, 0.5999938962981048);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 5, 0.5999938962981048);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 5, 0.5999938962981048);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 5, -0.249977111117893);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 5, 0.5999938962981048);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 5, 0.5999938962981048);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 5, -0.249977111117893);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 5, -0.249977111117893);
        format.SetCustomValue(0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ꭹ", 5), FormulaErrorKind.Theme, 0, 0.0);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.SetRangeValue(0, FormulaErrorKind.Theme, 5, -0.249977111117893);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 5, 0.7999816888943144);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 5, 0.7999816888943144);
        format.SetCustomValue(8, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ꭹ", 5), FormulaErrorKind.Theme, 0, 0.0);
        TableStyle style = new TableStyle(workbook.fhi(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ꭹ", 5));
        style.ldl((TableStyleElementType)CommentKind.WholeTable, 1, formats[9]);
        style.ldl((TableStyleElementType)CommentKind.FirstHeaderCell, 1, formats[8]);
        style.ldl((TableStyleElementType)CommentKind.PageFieldValues, 1, formats[7]);
        style.ldl((TableStyleElementType)CommentKind.SecondColumnStripe, 1, formats[6]);
        style.ldl((TableStyleElementType)CommentKind.SecondRowStripe, 1, formats[5]);
        style.ldl((TableStyleElementType)CommentKind.LastColumn, 1, formats[4]);
        style.ldl((TableStyleElementType)CommentKind.BlankRow, 1, formats[3]);
        style.ldl((TableStyleElementType)CommentKind.FirstColumnSubheading, 1, formats[2]);
        style.ldl((TableStyleElementType)CommentKind.ThirdRowSubheading, 1, formats[1]);
        style.ldl((TableStyleElementType)CommentKind.HeaderRow, 1, formats[0]);
        return style;
    }

    internal static TableStyle CreateSecondStyle(Workbook2 workbook)
    {
        CellFormat7 format = null;
        CellFormat7[] formats = new CellFormat7[10];
        int count = 0;
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 6, -0.249977111117893);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 6, 0.5999938962981048);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 6, 0.5999938962981048);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.0);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.0);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.0);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 6, 0.5999938962981048);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 6, 0.5999938962981048);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 6, 0.5999938962981048);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 6, 0.5999938962981048);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 6, -0.249977111117893);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 6, 0.5999938962981048);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 6, 0.5999938962981048);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 6, -0.249977111117893);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 6, -0.249977111117893);
        format.SetCustomValue(0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ꭹ", 0), FormulaErrorKind.Theme, 0, 0.0);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.SetRangeValue(0, FormulaErrorKind.Theme, 6, -0.249977111117893);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 6, 0.7999816888943144);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 6, 0.7999816888943144);
        format.SetCustomValue(8, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ꭹ", 0), FormulaErrorKind.Theme, 0, 0.0);
        TableStyle style = new TableStyle(workbook.fhi(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ꭹ", 0));
        style.ldl((TableStyleElementType)CommentKind.WholeTable, 1, formats[9]);
        style.ldl((TableStyleElementType)CommentKind.FirstHeaderCell, 1, formats[8]);
        style.ldl((TableStyleElementType)CommentKind.PageFieldValues, 1, formats[7]);
        style.ldl((TableStyleElementType)CommentKind.SecondColumnStripe, 1, formats[6]);
        style.ldl((TableStyleElementType)CommentKind.SecondRowStripe, 1, formats[5]);
        style.ldl((TableStyleElementType)CommentKind.LastColumn, 1, formats[4]);
        style.ldl((TableStyleElementType)CommentKind.BlankRow, 1, formats[3]);
        style.ldl((TableStyleElementType)CommentKind.FirstColumnSubheading, 1, formats[2]);
        style.ldl((TableStyleElementType)CommentKind.ThirdRowSubheading, 1, formats[1]);
        style.ldl((TableStyleElementType)CommentKind.HeaderRow, 1, formats[0]);
        return style;
    }

    internal static TableStyle CreateThirdStyle(Workbook2 workbook)
    {
        CellFormat7 format = null;
        CellFormat7[] formats = new CellFormat7[10];
        int count = 0;
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 7, -0.249977111117893);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 7, 0.5999938962981048);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 7, 0.5999938962981048);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.0);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.0);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.0);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 7, 0.5999938962981048);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 7, 0.5999938962981048);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 7, 0.5999938962981048);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 7, 0.5999938962981048);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 7, -0.249977111117893);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 7, 0.5999938962981048);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 7, 0.5999938962981048);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 7, -0.249977111117893);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 7, -0.249977111117893);
        format.SetCustomValue(0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ꭹ", 0), FormulaErrorKind.Theme, 0, 0.0);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.SetRangeValue(0, FormulaErrorKind.Theme, 7, -0.249977111117893);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 7, 0.7999816888943144);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 7, 0.7999816888943144);
        format.SetCustomValue(8, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ꭹ", 0), FormulaErrorKind.Theme, 0, 0.0);
        TableStyle style = new TableStyle(workbook.fhi(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ꭹ", 0));
        style.ldl((TableStyleElementType)CommentKind.WholeTable, 1, formats[9]);
        style.ldl((TableStyleElementType)CommentKind.FirstHeaderCell, 1, formats[8]);
        style.ldl((TableStyleElementType)CommentKind.PageFieldValues, 1, formats[7]);
        style.ldl((TableStyleElementType)CommentKind.SecondColumnStripe, 1, formats[6]);
        style.ldl((TableStyleElementType)CommentKind.SecondRowStripe, 1, formats[5]);
        style.ldl((TableStyleElementType)CommentKind.LastColumn, 1, formats[4]);
        style.ldl((TableStyleElementType)CommentKind.BlankRow, 1, formats[3]);
        style.ldl((TableStyleElementType)CommentKind.FirstColumnSubheading, 1, formats[2]);
        style.ldl((TableStyleElementType)CommentKind.ThirdRowSubheading, 1, formats[1]);
        style.ldl((TableStyleElementType)CommentKind.HeaderRow, 1, formats[0]);
        return style;
    }

    internal static TableStyle CreateFourthStyle(Workbook2 workbook)
    {
        CellFormat7 format = null;
        CellFormat7[] formats = new CellFormat7[10];
        int count = 0;
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 8, -0.249977111117893);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 8, 0.5999938962981048);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 8, 0.5999938962981048);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.0);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.0);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.0);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 8, 0.5999938962981048);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 8, 0.5999938962981048);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 8, 0.5999938962981048);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 8, 0.5999938962981048);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 8, -0.249977111117893);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 8, 0.5999938962981048);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 8, 0.5999938962981048);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 8, -0.249977111117893);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 8, -0.249977111117893);
        format.SetCustomValue(0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ꭹ", 17), FormulaErrorKind.Theme, 0, 0.0);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.SetRangeValue(0, FormulaErrorKind.Theme, 8, -0.249977111117893);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 8, 0.7999816888943144);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 8, 0.7999816888943144);
        format.SetCustomValue(8, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ꭹ", 17), FormulaErrorKind.Theme, 0, 0.0);
        TableStyle style = new TableStyle(workbook.fhi(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ꭹ", 17));
        style.ldl((TableStyleElementType)CommentKind.WholeTable, 1, formats[9]);
        style.ldl((TableStyleElementType)CommentKind.FirstHeaderCell, 1, formats[8]);
        style.ldl((TableStyleElementType)CommentKind.PageFieldValues, 1, formats[7]);
        style.ldl((TableStyleElementType)CommentKind.SecondColumnStripe, 1, formats[6]);
        style.ldl((TableStyleElementType)CommentKind.SecondRowStripe, 1, formats[5]);
        style.ldl((TableStyleElementType)CommentKind.LastColumn, 1, formats[4]);
        style.ldl((TableStyleElementType)CommentKind.BlankRow, 1, formats[3]);
        style.ldl((TableStyleElementType)CommentKind.FirstColumnSubheading, 1, formats[2]);
        style.ldl((TableStyleElementType)CommentKind.ThirdRowSubheading, 1, formats[1]);
        style.ldl((TableStyleElementType)CommentKind.HeaderRow, 1, formats[0]);
        return style;
    }

    internal static TableStyle CreateFifthStyle(Workbook2 workbook)
    {
        CellFormat7 format = null;
        CellFormat7[] formats = new CellFormat7[10];
        int count = 0;
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 9, -0.249977111117893);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 9, 0.5999938962981048);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 9, 0.5999938962981048);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.0);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.0);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0.0);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 9, 0.5999938962981048);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 9, 0.5999938962981048);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 9, 0.5999938962981048);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 9, 0.5999938962981048);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 9, -0.249977111117893);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 9, 0.5999938962981048);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 9, 0.5999938962981048);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 9, -0.249977111117893);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 9, -0.249977111117893);
        format.SetCustomValue(0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ꭹ", 10), FormulaErrorKind.Theme, 0, 0.0);
        format = new CellFormat7(workbook);
        formats[count++] = format;
        format.SetRangeValue(0, FormulaErrorKind.Theme, 9, -0.249977111117893);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 9, 0.7999816888943144);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 9, 0.7999816888943144);
        format.SetCustomValue(8, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ꭹ", 10), FormulaErrorKind.Theme, 0, 0.0);
        TableStyle style = new TableStyle(workbook.fhi(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ꭹ", 10));
        style.ldl((TableStyleElementType)CommentKind.WholeTable, 1, formats[9]);
        style.ldl((TableStyleElementType)CommentKind.FirstHeaderCell, 1, formats[8]);
        style.ldl((TableStyleElementType)CommentKind.PageFieldValues, 1, formats[7]);
        style.ldl((TableStyleElementType)CommentKind.SecondColumnStripe, 1, formats[6]);
        style.ldl((TableStyleElementType)CommentKind.SecondRowStripe, 1, formats[5]);
        style.ldl((TableStyleElementType)CommentKind.LastColumn, 1, formats[4]);
        style.ldl((TableStyleElementType)CommentKind.BlankRow, 1, formats[3]);
        style.ldl((TableStyleElementType)CommentKind.FirstColumnSubheading, 1, formats[2]);
        style.ldl((TableStyleElementType)CommentKind.ThirdRowSubheading, 1, formats[1]);
        style.ldl((TableStyleElementType)CommentKind.HeaderRow, 1, formats[0]);
        return style;
    }

    internal static TableStyle BuildChartTemplate9(Workbook2 workbook)
    {
        int key = 9;
        CellFormat7 format;
        CellFormat7[] formats = new CellFormat7[10];
        int index = 0;

        formats[index++] = format = new CellFormat7(workbook);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 4, -0.499984740745262);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 4, -0.499984740745262);
        format.SetCustomValue(7, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, -0.499984740745262);

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 4, -0.499984740745262);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 4, -0.499984740745262);
        format.SetCustomValue(7, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, -0.499984740745262);

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 4, 0.7999816888943144);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 4, 0.7999816888943144);
        format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.3999755851924192);
        format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.3999755851924192);

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
        format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.7999816888943144);

        formats[index++] = format = new CellFormat7(workbook);
        format.SetCustomValue(3, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.7999816888943144);
        format.SetCustomValue(4, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.7999816888943144);

        formats[index++] = format = new CellFormat7(workbook);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 4, 0.3999755851924192);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 4, 0.3999755851924192);

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 4, -0.499984740745262);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 4, -0.499984740745262);

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 4, -0.499984740745262);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 4, -0.499984740745262);
        format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0d);
        format.SetCustomValue(7, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, -0.499984740745262);

        formats[index++] = format = new CellFormat7(workbook);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 1, 0d);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 4, 0.5999938962981048);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 4, 0.5999938962981048);
        format.SetCustomValue(7, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.7999816888943144);

        TableStyle style = new TableStyle(workbook.fhi(), RecordTableEnumerator.b("", key));
        style.ldl((TableStyleElementType)CommentKind.WholeTable, 1, formats[9]);
        style.ldl((TableStyleElementType)CommentKind.FirstHeaderCell, 1, formats[8]);
        style.ldl((TableStyleElementType)CommentKind.PageFieldValues, 1, formats[7]);
        style.ldl((TableStyleElementType)CommentKind.SecondRowStripe, 1, formats[6]);
        style.ldl((TableStyleElementType)CommentKind.LastColumn, 1, formats[5]);
        style.ldl((TableStyleElementType)CommentKind.BlankRow, 1, formats[4]);
        style.ldl((TableStyleElementType)CommentKind.ThirdRowSubheading, 1, formats[3]);
        style.ldl((TableStyleElementType)CommentKind.PageFieldLabels, 1, formats[2]);
        style.ldl((TableStyleElementType)CommentKind.HeaderRow, 1, formats[1]);
        style.ldl((TableStyleElementType)CommentKind.TotalRow, 1, formats[0]);
        return style;
    }

    internal static TableStyle BuildChartTemplate6(Workbook2 workbook)
    {
        int key = 6;
        CellFormat7 format;
        CellFormat7[] formats = new CellFormat7[11];
        int index = 0;

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 4, -0.249977111117893);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 4, -0.249977111117893);

        formats[index++] = format = new CellFormat7(workbook);
        format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.3999755851924192);

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);

        formats[index++] = format = new CellFormat7(workbook);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 4, -0.249977111117893);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 4, -0.249977111117893);
        format.SetCustomValue(3, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.3999755851924192);
        format.SetCustomValue(4, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.3999755851924192);
        format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.3999755851924192);
        format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.3999755851924192);

        formats[index++] = format = new CellFormat7(workbook);
        format.SetCustomValue(3, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.3999755851924192);
        format.SetCustomValue(4, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.3999755851924192);

        formats[index++] = format = new CellFormat7(workbook);
        format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.3999755851924192);
        format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 4, 0.3999755851924192);

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0d);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0d);

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0d);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0d);

        formats[index++] = format = new CellFormat7(workbook);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 4, 0.7999816888943144);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 4, 0d);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 4, 0d);

        TableStyle style = new TableStyle(workbook.fhi(), RecordTableEnumerator.b("", key));
        style.ldl((TableStyleElementType)CommentKind.WholeTable, 1, formats[10]);
        style.ldl((TableStyleElementType)CommentKind.FirstHeaderCell, 1, formats[9]);
        style.ldl((TableStyleElementType)CommentKind.PageFieldValues, 1, formats[8]);
        style.ldl((TableStyleElementType)CommentKind.FirstRowStripe, 1, formats[7]);
        style.ldl((TableStyleElementType)CommentKind.FirstColumn, 1, formats[6]);
        style.ldl((TableStyleElementType)CommentKind.ThirdSubtotalColumn, 1, formats[5]);
        style.ldl((TableStyleElementType)CommentKind.BlankRow, 1, formats[4]);
        style.ldl((TableStyleElementType)CommentKind.ThirdColumnSubheading, 1, formats[3]);
        style.ldl((TableStyleElementType)CommentKind.ThirdRowSubheading, 1, formats[2]);
        style.ldl((TableStyleElementType)CommentKind.PageFieldLabels, 1, formats[1]);
        style.ldl((TableStyleElementType)CommentKind.HeaderRow, 1, formats[0]);
        return style;
    }

    internal static TableStyle BuildChartTemplate8(Workbook2 workbook)
    {
        int key = 8;
        CellFormat7 format;
        CellFormat7[] formats = new CellFormat7[11];
        int index = 0;

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 5, -0.249977111117893);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 5, -0.249977111117893);

        formats[index++] = format = new CellFormat7(workbook);
        format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 5, 0.3999755851924192);

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);

        formats[index++] = format = new CellFormat7(workbook);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 5, -0.249977111117893);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 5, -0.249977111117893);
        format.SetCustomValue(3, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 5, 0.3999755851924192);
        format.SetCustomValue(4, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 5, 0.3999755851924192);
        format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 5, 0.3999755851924192);
        format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 5, 0.3999755851924192);

        formats[index++] = format = new CellFormat7(workbook);
        format.SetCustomValue(3, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 5, 0.3999755851924192);
        format.SetCustomValue(4, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 5, 0.3999755851924192);

        formats[index++] = format = new CellFormat7(workbook);
        format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 5, 0.3999755851924192);
        format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 5, 0.3999755851924192);

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0d);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0d);

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0d);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0d);

        formats[index++] = format = new CellFormat7(workbook);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 5, 0.7999816888943144);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 5, 0d);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 5, 0d);

        TableStyle style = new TableStyle(workbook.fhi(), RecordTableEnumerator.b("", key));
        style.ldl((TableStyleElementType)CommentKind.WholeTable, 1, formats[10]);
        style.ldl((TableStyleElementType)CommentKind.FirstHeaderCell, 1, formats[9]);
        style.ldl((TableStyleElementType)CommentKind.PageFieldValues, 1, formats[8]);
        style.ldl((TableStyleElementType)CommentKind.FirstRowStripe, 1, formats[7]);
        style.ldl((TableStyleElementType)CommentKind.FirstColumn, 1, formats[6]);
        style.ldl((TableStyleElementType)CommentKind.ThirdSubtotalColumn, 1, formats[5]);
        style.ldl((TableStyleElementType)CommentKind.BlankRow, 1, formats[4]);
        style.ldl((TableStyleElementType)CommentKind.ThirdColumnSubheading, 1, formats[3]);
        style.ldl((TableStyleElementType)CommentKind.ThirdRowSubheading, 1, formats[2]);
        style.ldl((TableStyleElementType)CommentKind.PageFieldLabels, 1, formats[1]);
        style.ldl((TableStyleElementType)CommentKind.HeaderRow, 1, formats[0]);
        return style;
    }

    internal static TableStyle BuildChartTemplate16(Workbook2 workbook)
    {
        int key = 16;
        CellFormat7 format;
        CellFormat7[] formats = new CellFormat7[11];
        int index = 0;

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 6, -0.249977111117893);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 6, -0.249977111117893);

        formats[index++] = format = new CellFormat7(workbook);
        format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 6, 0.3999755851924192);

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);

        formats[index++] = format = new CellFormat7(workbook);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 6, -0.249977111117893);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 6, -0.249977111117893);
        format.SetCustomValue(3, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 6, 0.3999755851924192);
        format.SetCustomValue(4, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 6, 0.3999755851924192);
        format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 6, 0.3999755851924192);
        format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 6, 0.3999755851924192);

        formats[index++] = format = new CellFormat7(workbook);
        format.SetCustomValue(3, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 6, 0.3999755851924192);
        format.SetCustomValue(4, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 6, 0.3999755851924192);

        formats[index++] = format = new CellFormat7(workbook);
        format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 6, 0.3999755851924192);
        format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 6, 0.3999755851924192);

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0d);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0d);

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0d);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0d);

        formats[index++] = format = new CellFormat7(workbook);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 6, 0.7999816888943144);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 6, 0d);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 6, 0d);

        TableStyle style = new TableStyle(workbook.fhi(), RecordTableEnumerator.b("", key));
        style.ldl((TableStyleElementType)CommentKind.WholeTable, 1, formats[10]);
        style.ldl((TableStyleElementType)CommentKind.FirstHeaderCell, 1, formats[9]);
        style.ldl((TableStyleElementType)CommentKind.PageFieldValues, 1, formats[8]);
        style.ldl((TableStyleElementType)CommentKind.FirstRowStripe, 1, formats[7]);
        style.ldl((TableStyleElementType)CommentKind.FirstColumn, 1, formats[6]);
        style.ldl((TableStyleElementType)CommentKind.ThirdSubtotalColumn, 1, formats[5]);
        style.ldl((TableStyleElementType)CommentKind.BlankRow, 1, formats[4]);
        style.ldl((TableStyleElementType)CommentKind.ThirdColumnSubheading, 1, formats[3]);
        style.ldl((TableStyleElementType)CommentKind.ThirdRowSubheading, 1, formats[2]);
        style.ldl((TableStyleElementType)CommentKind.PageFieldLabels, 1, formats[1]);
        style.ldl((TableStyleElementType)CommentKind.HeaderRow, 1, formats[0]);
        return style;
    }

    internal static TableStyle BuildChartTemplate0(Workbook2 workbook)
    {
        int key = 0;
        CellFormat7 format;
        CellFormat7[] formats = new CellFormat7[11];
        int index = 0;

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 7, -0.249977111117893);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 7, -0.249977111117893);

        formats[index++] = format = new CellFormat7(workbook);
        format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 7, 0.3999755851924192);

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);

        formats[index++] = format = new CellFormat7(workbook);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 7, -0.249977111117893);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 7, -0.249977111117893);
        format.SetCustomValue(3, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 7, 0.3999755851924192);
        format.SetCustomValue(4, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 7, 0.3999755851924192);
        format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 7, 0.3999755851924192);
        format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 7, 0.3999755851924192);

        formats[index++] = format = new CellFormat7(workbook);
        format.SetCustomValue(3, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 7, 0.3999755851924192);
        format.SetCustomValue(4, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 7, 0.3999755851924192);

        formats[index++] = format = new CellFormat7(workbook);
        format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 7, 0.3999755851924192);
        format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 7, 0.3999755851924192);

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0d);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0d);

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0d);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0d);

        formats[index++] = format = new CellFormat7(workbook);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 7, 0.7999816888943144);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 7, 0d);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 7, 0d);

        TableStyle style = new TableStyle(workbook.fhi(), RecordTableEnumerator.b("", key));
        style.ldl((TableStyleElementType)CommentKind.WholeTable, 1, formats[10]);
        style.ldl((TableStyleElementType)CommentKind.FirstHeaderCell, 1, formats[9]);
        style.ldl((TableStyleElementType)CommentKind.PageFieldValues, 1, formats[8]);
        style.ldl((TableStyleElementType)CommentKind.FirstRowStripe, 1, formats[7]);
        style.ldl((TableStyleElementType)CommentKind.FirstColumn, 1, formats[6]);
        style.ldl((TableStyleElementType)CommentKind.ThirdSubtotalColumn, 1, formats[5]);
        style.ldl((TableStyleElementType)CommentKind.BlankRow, 1, formats[4]);
        style.ldl((TableStyleElementType)CommentKind.ThirdColumnSubheading, 1, formats[3]);
        style.ldl((TableStyleElementType)CommentKind.ThirdRowSubheading, 1, formats[2]);
        style.ldl((TableStyleElementType)CommentKind.PageFieldLabels, 1, formats[1]);
        style.ldl((TableStyleElementType)CommentKind.HeaderRow, 1, formats[0]);
        return style;
    }

    internal static TableStyle BuildChartTemplate1(Workbook2 workbook)
    {
        int key = 1;
        CellFormat7 format;
        CellFormat7[] formats = new CellFormat7[11];
        int index = 0;

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 8, -0.249977111117893);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 8, -0.249977111117893);

        formats[index++] = format = new CellFormat7(workbook);
        format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 8, 0.3999755851924192);

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);

        formats[index++] = format = new CellFormat7(workbook);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 8, -0.249977111117893);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 8, -0.249977111117893);
        format.SetCustomValue(3, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 8, 0.3999755851924192);
        format.SetCustomValue(4, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 8, 0.3999755851924192);
        format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 8, 0.3999755851924192);
        format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 8, 0.3999755851924192);

        formats[index++] = format = new CellFormat7(workbook);
        format.SetCustomValue(3, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 8, 0.3999755851924192);
        format.SetCustomValue(4, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 8, 0.3999755851924192);

        formats[index++] = format = new CellFormat7(workbook);
        format.SetCustomValue(5, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 8, 0.3999755851924192);
        format.SetCustomValue(0, RecordTableEnumerator.b("", key), FormulaErrorKind.Theme, 8, 0.3999755851924192);

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0d);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0d);

        formats[index++] = format = new CellFormat7(workbook);
        format.Rules().vjc(true);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0d);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 1, 0d);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 1, 0d);

        formats[index++] = format = new CellFormat7(workbook);
        format.SetRangeValue(0, FormulaErrorKind.Theme, 8, 0.7999816888943144);
        format.PatternKind(FillPattern3.Solid);
        format.SetRangeValue(1, FormulaErrorKind.Theme, 8, 0d);
        format.SetRangeValue(2, FormulaErrorKind.Theme, 8, 0d);

        TableStyle style = new TableStyle(workbook.fhi(), RecordTableEnumerator.b("", key));
        style.ldl((TableStyleElementType)CommentKind.WholeTable, 1, formats[10]);
        style.ldl((TableStyleElementType)CommentKind.FirstHeaderCell, 1, formats[9]);
        style.ldl((TableStyleElementType)CommentKind.PageFieldValues, 1, formats[8]);
        style.ldl((TableStyleElementType)CommentKind.FirstRowStripe, 1, formats[7]);
        style.ldl((TableStyleElementType)CommentKind.FirstColumn, 1, formats[6]);
        style.ldl((TableStyleElementType)CommentKind.ThirdSubtotalColumn, 1, formats[5]);
        style.ldl((TableStyleElementType)CommentKind.BlankRow, 1, formats[4]);
        style.ldl((TableStyleElementType)CommentKind.ThirdColumnSubheading, 1, formats[3]);
        style.ldl((TableStyleElementType)CommentKind.ThirdRowSubheading, 1, formats[2]);
        style.ldl((TableStyleElementType)CommentKind.PageFieldLabels, 1, formats[1]);
        style.ldl((TableStyleElementType)CommentKind.HeaderRow, 1, formats[0]);
        return style;
    }

    internal static TableStyle CreateLayoutPresetOne(Workbook2 workbook)
    {
        int key = 10;
        CellFormat7[] formats = new CellFormat7[11];
        int count = 0;
        CellFormat7 format;

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, 9, -0.249977111117893);
        format.SetRangeValue(2, (FormulaErrorKind)4, 9, -0.249977111117893);

        format = AppendFormat(workbook, formats, ref count);
        format.SetCustomValue(0, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 9, 0.3999755851924192);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, 9, -0.249977111117893);
        format.SetRangeValue(2, (FormulaErrorKind)4, 9, -0.249977111117893);
        format.SetCustomValue(3, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 9, 0.3999755851924192);
        format.SetCustomValue(4, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 9, 0.3999755851924192);
        format.SetCustomValue(5, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 9, 0.3999755851924192);
        format.SetCustomValue(0, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 9, 0.3999755851924192);

        format = AppendFormat(workbook, formats, ref count);
        format.SetCustomValue(3, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 9, 0.3999755851924192);
        format.SetCustomValue(4, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 9, 0.3999755851924192);

        format = AppendFormat(workbook, formats, ref count);
        format.SetCustomValue(5, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 9, 0.3999755851924192);
        format.SetCustomValue(0, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 9, 0.3999755851924192);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, 1, 0d);
        format.SetRangeValue(2, (FormulaErrorKind)4, 1, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, 1, 0d);
        format.SetRangeValue(2, (FormulaErrorKind)4, 1, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.SetRangeValue(0, (FormulaErrorKind)4, 9, 0.7999816888943144);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, 9, 0d);
        format.SetRangeValue(2, (FormulaErrorKind)4, 9, 0d);

        TableStyle style = new TableStyle(workbook.fhi(), RecordTableEnumerator.b("", key));
        style.ldl((TableStyleElementType)(CommentKind)0, 1, formats[10]);
        style.ldl((TableStyleElementType)(CommentKind)9, 1, formats[9]);
        style.ldl((TableStyleElementType)(CommentKind)29, 1, formats[8]);
        style.ldl((TableStyleElementType)(CommentKind)5, 1, formats[7]);
        style.ldl((TableStyleElementType)(CommentKind)3, 1, formats[6]);
        style.ldl((TableStyleElementType)(CommentKind)15, 1, formats[5]);
        style.ldl((TableStyleElementType)(CommentKind)19, 1, formats[4]);
        style.ldl((TableStyleElementType)(CommentKind)22, 1, formats[3]);
        style.ldl((TableStyleElementType)(CommentKind)25, 1, formats[2]);
        style.ldl((TableStyleElementType)(CommentKind)26, 1, formats[1]);
        style.ldl((TableStyleElementType)(CommentKind)1, 1, formats[0]);
        return style;
    }

    internal static TableStyle CreateLayoutPresetTwo(Workbook2 workbook)
    {
        int key = 6;
        CellFormat7[] formats = new CellFormat7[12];
        int count = 0;
        CellFormat7 format;

        format = AppendFormat(workbook, formats, ref count);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, 1, 0.499984740745262);
        format.SetRangeValue(2, (FormulaErrorKind)4, 1, 0.499984740745262);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 1, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, -0.1499984740745262);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, 0, -0.4499954222235786);
        format.SetRangeValue(2, (FormulaErrorKind)4, 0, -0.4499954222235786);

        format = AppendFormat(workbook, formats, ref count);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, 0, -0.4499954222235786);
        format.SetRangeValue(2, (FormulaErrorKind)4, 0, -0.4499954222235786);

        format = AppendFormat(workbook, formats, ref count);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, 1, 0.499984740745262);
        format.SetRangeValue(2, (FormulaErrorKind)4, 1, 0.499984740745262);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);
        format.SetCustomValue(5, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, 1, 0.499984740745262);
        format.SetRangeValue(2, (FormulaErrorKind)4, 1, 0.499984740745262);
        format.SetCustomValue(0, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, -0.1499984740745262);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, 0, -0.499984740745262);
        format.SetRangeValue(2, (FormulaErrorKind)4, 0, -0.499984740745262);
        format.SetCustomValue(8, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

        TableStyle style = new TableStyle(workbook.fhi(), RecordTableEnumerator.b("", key));
        style.ldl((TableStyleElementType)(CommentKind)0, 1, formats[11]);
        style.ldl((TableStyleElementType)(CommentKind)9, 1, formats[10]);
        style.ldl((TableStyleElementType)(CommentKind)29, 1, formats[9]);
        style.ldl((TableStyleElementType)(CommentKind)8, 1, formats[8]);
        style.ldl((TableStyleElementType)(CommentKind)6, 1, formats[7]);
        style.ldl((TableStyleElementType)(CommentKind)4, 1, formats[6]);
        style.ldl((TableStyleElementType)(CommentKind)11, 1, formats[5]);
        style.ldl((TableStyleElementType)(CommentKind)19, 1, formats[4]);
        style.ldl((TableStyleElementType)(CommentKind)20, 1, formats[3]);
        style.ldl((TableStyleElementType)(CommentKind)25, 1, formats[2]);
        style.ldl((TableStyleElementType)(CommentKind)26, 1, formats[1]);
        style.ldl((TableStyleElementType)(CommentKind)1, 1, formats[0]);
        return style;
    }

    internal static TableStyle CreateLayoutPresetThree(Workbook2 workbook)
    {
        int key = 19;
        int themeColor = 4;
        CellFormat7[] formats = new CellFormat7[12];
        int count = 0;
        CellFormat7 format;

        format = AppendFormat(workbook, formats, ref count);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, -0.249977111117893);
        format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, -0.249977111117893);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.SetRangeValue(0, (FormulaErrorKind)4, themeColor, 0.7999816888943144);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, 0.3999755851924192);
        format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, 0.3999755851924192);

        format = AppendFormat(workbook, formats, ref count);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, 0.3999755851924192);
        format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, 0.3999755851924192);

        format = AppendFormat(workbook, formats, ref count);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, -0.249977111117893);
        format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, -0.249977111117893);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);
        format.SetCustomValue(5, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, -0.249977111117893);
        format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, -0.249977111117893);
        format.SetCustomValue(0, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.SetRangeValue(0, (FormulaErrorKind)4, themeColor, 0.7999816888943144);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, 0d);
        format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, 0d);
        format.SetCustomValue(8, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

        TableStyle style = new TableStyle(workbook.fhi(), RecordTableEnumerator.b("", key));
        style.ldl((TableStyleElementType)(CommentKind)0, 1, formats[11]);
        style.ldl((TableStyleElementType)(CommentKind)9, 1, formats[10]);
        style.ldl((TableStyleElementType)(CommentKind)29, 1, formats[9]);
        style.ldl((TableStyleElementType)(CommentKind)8, 1, formats[8]);
        style.ldl((TableStyleElementType)(CommentKind)6, 1, formats[7]);
        style.ldl((TableStyleElementType)(CommentKind)4, 1, formats[6]);
        style.ldl((TableStyleElementType)(CommentKind)11, 1, formats[5]);
        style.ldl((TableStyleElementType)(CommentKind)19, 1, formats[4]);
        style.ldl((TableStyleElementType)(CommentKind)20, 1, formats[3]);
        style.ldl((TableStyleElementType)(CommentKind)25, 1, formats[2]);
        style.ldl((TableStyleElementType)(CommentKind)26, 1, formats[1]);
        style.ldl((TableStyleElementType)(CommentKind)1, 1, formats[0]);
        return style;
    }

    internal static TableStyle CreateLayoutPresetFour(Workbook2 workbook)
    {
        int key = 13;
        int themeColor = 5;
        CellFormat7[] formats = new CellFormat7[12];
        int count = 0;
        CellFormat7 format;

        format = AppendFormat(workbook, formats, ref count);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, -0.249977111117893);
        format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, -0.249977111117893);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.SetRangeValue(0, (FormulaErrorKind)4, themeColor, 0.7999816888943144);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, 0.3999755851924192);
        format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, 0.3999755851924192);

        format = AppendFormat(workbook, formats, ref count);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, 0.3999755851924192);
        format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, 0.3999755851924192);

        format = AppendFormat(workbook, formats, ref count);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, -0.249977111117893);
        format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, -0.249977111117893);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);
        format.SetCustomValue(5, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, -0.249977111117893);
        format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, -0.249977111117893);
        format.SetCustomValue(0, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.SetRangeValue(0, (FormulaErrorKind)4, themeColor, 0.7999816888943144);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, 0d);
        format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, 0d);
        format.SetCustomValue(8, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

        TableStyle style = new TableStyle(workbook.fhi(), RecordTableEnumerator.b("", key));
        style.ldl((TableStyleElementType)(CommentKind)0, 1, formats[11]);
        style.ldl((TableStyleElementType)(CommentKind)9, 1, formats[10]);
        style.ldl((TableStyleElementType)(CommentKind)29, 1, formats[9]);
        style.ldl((TableStyleElementType)(CommentKind)8, 1, formats[8]);
        style.ldl((TableStyleElementType)(CommentKind)6, 1, formats[7]);
        style.ldl((TableStyleElementType)(CommentKind)4, 1, formats[6]);
        style.ldl((TableStyleElementType)(CommentKind)11, 1, formats[5]);
        style.ldl((TableStyleElementType)(CommentKind)19, 1, formats[4]);
        style.ldl((TableStyleElementType)(CommentKind)20, 1, formats[3]);
        style.ldl((TableStyleElementType)(CommentKind)25, 1, formats[2]);
        style.ldl((TableStyleElementType)(CommentKind)26, 1, formats[1]);
        style.ldl((TableStyleElementType)(CommentKind)1, 1, formats[0]);
        return style;
    }

    internal static TableStyle CreateLayoutPresetFive(Workbook2 workbook)
    {
        int key = 16;
        int themeColor = 6;
        CellFormat7[] formats = new CellFormat7[12];
        int count = 0;
        CellFormat7 format;

        format = AppendFormat(workbook, formats, ref count);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, -0.249977111117893);
        format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, -0.249977111117893);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.SetRangeValue(0, (FormulaErrorKind)4, themeColor, 0.7999816888943144);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, 0.3999755851924192);
        format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, 0.3999755851924192);

        format = AppendFormat(workbook, formats, ref count);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, 0.3999755851924192);
        format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, 0.3999755851924192);

        format = AppendFormat(workbook, formats, ref count);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, -0.249977111117893);
        format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, -0.249977111117893);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);
        format.SetCustomValue(5, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, -0.249977111117893);
        format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, -0.249977111117893);
        format.SetCustomValue(0, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.SetRangeValue(0, (FormulaErrorKind)4, themeColor, 0.7999816888943144);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, 0d);
        format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, 0d);
        format.SetCustomValue(8, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

        TableStyle style = new TableStyle(workbook.fhi(), RecordTableEnumerator.b("", key));
        style.ldl((TableStyleElementType)(CommentKind)0, 1, formats[11]);
        style.ldl((TableStyleElementType)(CommentKind)9, 1, formats[10]);
        style.ldl((TableStyleElementType)(CommentKind)29, 1, formats[9]);
        style.ldl((TableStyleElementType)(CommentKind)8, 1, formats[8]);
        style.ldl((TableStyleElementType)(CommentKind)6, 1, formats[7]);
        style.ldl((TableStyleElementType)(CommentKind)4, 1, formats[6]);
        style.ldl((TableStyleElementType)(CommentKind)11, 1, formats[5]);
        style.ldl((TableStyleElementType)(CommentKind)19, 1, formats[4]);
        style.ldl((TableStyleElementType)(CommentKind)20, 1, formats[3]);
        style.ldl((TableStyleElementType)(CommentKind)25, 1, formats[2]);
        style.ldl((TableStyleElementType)(CommentKind)26, 1, formats[1]);
        style.ldl((TableStyleElementType)(CommentKind)1, 1, formats[0]);
        return style;
    }

    internal static TableStyle CreateLayoutPresetSix(Workbook2 workbook)
    {
        int key = 10;
        int themeColor = 7;
        CellFormat7[] formats = new CellFormat7[12];
        int count = 0;
        CellFormat7 format;

        format = AppendFormat(workbook, formats, ref count);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, -0.249977111117893);
        format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, -0.249977111117893);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.SetRangeValue(0, (FormulaErrorKind)4, themeColor, 0.7999816888943144);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, 0.3999755851924192);
        format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, 0.3999755851924192);

        format = AppendFormat(workbook, formats, ref count);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, 0.3999755851924192);
        format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, 0.3999755851924192);

        format = AppendFormat(workbook, formats, ref count);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, -0.249977111117893);
        format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, -0.249977111117893);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);
        format.SetCustomValue(5, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, -0.249977111117893);
        format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, -0.249977111117893);
        format.SetCustomValue(0, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.SetRangeValue(0, (FormulaErrorKind)4, themeColor, 0.7999816888943144);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, 0d);
        format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, 0d);
        format.SetCustomValue(8, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

        TableStyle style = new TableStyle(workbook.fhi(), RecordTableEnumerator.b("", key));
        style.ldl((TableStyleElementType)(CommentKind)0, 1, formats[11]);
        style.ldl((TableStyleElementType)(CommentKind)9, 1, formats[10]);
        style.ldl((TableStyleElementType)(CommentKind)29, 1, formats[9]);
        style.ldl((TableStyleElementType)(CommentKind)8, 1, formats[8]);
        style.ldl((TableStyleElementType)(CommentKind)6, 1, formats[7]);
        style.ldl((TableStyleElementType)(CommentKind)4, 1, formats[6]);
        style.ldl((TableStyleElementType)(CommentKind)11, 1, formats[5]);
        style.ldl((TableStyleElementType)(CommentKind)19, 1, formats[4]);
        style.ldl((TableStyleElementType)(CommentKind)20, 1, formats[3]);
        style.ldl((TableStyleElementType)(CommentKind)25, 1, formats[2]);
        style.ldl((TableStyleElementType)(CommentKind)26, 1, formats[1]);
        style.ldl((TableStyleElementType)(CommentKind)1, 1, formats[0]);
        return style;
    }

    internal static TableStyle CreateLayoutPresetSeven(Workbook2 workbook)
    {
        int key = 17;
        int themeColor = 8;
        CellFormat7[] formats = new CellFormat7[12];
        int count = 0;
        CellFormat7 format;

        format = AppendFormat(workbook, formats, ref count);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, -0.249977111117893);
        format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, -0.249977111117893);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.SetRangeValue(0, (FormulaErrorKind)4, themeColor, 0.7999816888943144);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, 0.3999755851924192);
        format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, 0.3999755851924192);

        format = AppendFormat(workbook, formats, ref count);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, 0.3999755851924192);
        format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, 0.3999755851924192);

        format = AppendFormat(workbook, formats, ref count);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, -0.249977111117893);
        format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, -0.249977111117893);

        format = AppendFormat(workbook, formats, ref count);
        format.Rules().vjc(true);
        format.SetRangeValue(0, (FormulaErrorKind)4, 0, 0d);
        format.SetCustomValue(5, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, -0.249977111117893);
        format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, -0.249977111117893);
        format.SetCustomValue(0, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

        format = AppendFormat(workbook, formats, ref count);
        format.SetRangeValue(0, (FormulaErrorKind)4, themeColor, 0.7999816888943144);
        format.PatternKind((FillPattern3)1);
        format.SetRangeValue(1, (FormulaErrorKind)4, themeColor, 0d);
        format.SetRangeValue(2, (FormulaErrorKind)4, themeColor, 0d);
        format.SetCustomValue(8, RecordTableEnumerator.b("", key), (FormulaErrorKind)4, 0, 0d);

        TableStyle style = new TableStyle(workbook.fhi(), RecordTableEnumerator.b("", key));
        style.ldl((TableStyleElementType)(CommentKind)0, 1, formats[11]);
        style.ldl((TableStyleElementType)(CommentKind)9, 1, formats[10]);
        style.ldl((TableStyleElementType)(CommentKind)29, 1, formats[9]);
        style.ldl((TableStyleElementType)(CommentKind)8, 1, formats[8]);
        style.ldl((TableStyleElementType)(CommentKind)6, 1, formats[7]);
        style.ldl((TableStyleElementType)(CommentKind)4, 1, formats[6]);
        style.ldl((TableStyleElementType)(CommentKind)11, 1, formats[5]);
        style.ldl((TableStyleElementType)(CommentKind)19, 1, formats[4]);
        style.ldl((TableStyleElementType)(CommentKind)20, 1, formats[3]);
        style.ldl((TableStyleElementType)(CommentKind)25, 1, formats[2]);
        style.ldl((TableStyleElementType)(CommentKind)26, 1, formats[1]);
        style.ldl((TableStyleElementType)(CommentKind)1, 1, formats[0]);
        return style;
    }
}
