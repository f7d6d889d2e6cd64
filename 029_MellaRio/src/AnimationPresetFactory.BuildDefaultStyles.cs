/*
 * Builds a default named table style for a workbook. It creates seven CellFormat7 objects bound to
 * the workbook and stores them in creation order. Some get a solid pattern and paired
 * SetRangeValue calls, and some get Rules().vjc(true). It then wraps them in a NamedStyle,
 * attaching each format to one table region with a weight of 1, taking the array from last to
 * first.
 */
using MellaRio.Core.Spreadsheet.Collections;

    internal partial class AnimationPresetFactory
    {
        internal static NamedStyle BuildDefaultStyles(WorkbookContext workbook)
        {
            // The same nameKey goes to RecordTableEnumerator.b for the fifth format's custom value
            // and for the style's name, so both receive identical arguments.
            int nameKey = 15;
            CellFormat7 format = null;
            // The array has exactly seven slots, one for each format built below. Adding an eighth
            // format without enlarging it throws IndexOutOfRangeException.
            CellFormat7[] formats = new CellFormat7[7];
            int count = 0;
            format = new CellFormat7(workbook);
            // Each format is stored at count and count is then incremented, so an array index
            // equals creation order: formats[0] is the first block, formats[6] the last.
            formats[count++] = format;
            // The first two formats are identical: a solid pattern, with SetRangeValue for first
            // arguments 1 and 2 at theme 8 and the same tint.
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
            // Formats 2, 3 and 4 each switch vjc on in their rules and set first argument 0 to
            // theme 1 with tint 0. Only format 4 adds the custom value below.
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
            format.SetCustomValue(5, RecordTableEnumerator.b("", nameKey), FormulaErrorKind.Theme, 1, 0.0);
            format = new CellFormat7(workbook);
            formats[count++] = format;
            // Format 5 sets first argument 0 to theme 0, then gives a solid fill with arguments 1
            // and 2 at theme 9.
            format.SetRangeValue(0, FormulaErrorKind.Theme, 0, 0.0);
            format.PatternKind(FillPattern3.Solid);
            format.SetRangeValue(1, FormulaErrorKind.Theme, 9, 0.0);
            format.SetRangeValue(2, FormulaErrorKind.Theme, 9, 0.0);
            format = new CellFormat7(workbook);
            formats[count++] = format;
            format.PatternKind(FillPattern3.Solid);
            format.SetRangeValue(1, FormulaErrorKind.Theme, 8, 0.7999816888943144);
            format.SetRangeValue(2, FormulaErrorKind.Theme, 8, 0.7999816888943144);
            NamedStyle style = new NamedStyle(workbook.rix(), RecordTableEnumerator.b("", nameKey));
            // Entries pair regions with formats in reverse: WholeTable gets formats[6] and
            // FirstColumn gets formats[0]. Reordering the creation blocks above changes which
            // region receives which look.
            style.AddEntry(CommentKind.WholeTable, 1, formats[6]);
            style.AddEntry(CommentKind.FirstHeaderCell, 1, formats[5]);
            style.AddEntry(CommentKind.LastHeaderCell, 1, formats[4]);
            style.AddEntry(CommentKind.SecondColumnStripe, 1, formats[3]);
            style.AddEntry(CommentKind.FirstColumnStripe, 1, formats[2]);
            style.AddEntry(CommentKind.FirstRowStripe, 1, formats[1]);
            style.AddEntry(CommentKind.FirstColumn, 1, formats[0]);
            return style;
        }
    }
