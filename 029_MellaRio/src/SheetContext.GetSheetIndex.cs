// Written from its callers (for the cell, formula, control and sheet part writers that take the sheet as a
// SheetContext; the built SheetContext is the chart, so they get its worksheet): the sheet's index and name under the names
// they give them. juy() and GetSheetIndex() are one member: the form-control formula setters ContentNode2.ApplyText and
// FormulaRecord4 call StreamFormatRouter.Route(book, GetMetrics().juy(), ...) and the name-table lookup where their twin
// file.cs ParseFormula calls GetSheetIndex(); the index is the sheet's Count() (its position in the workbook, as
// Worksheet2.GetSheetIndex/jxq). Index() and GetIndex() are the index too: SheetXmlWriter6.8 compares Index() with the first
// visible and the active tab and with a defined name's sheet scope - 1; TextBoxFormat passes GetIndex() as CopyWithRemap's
// sheetIndex. jsx(), GetName(), Name() and GetSheetName() are the sheet name: Cell3 fills parts[4] with jsx() where
// Worksheet2 fills it with SheetName(), CellFormula writes it into the 3-D reference, SheetXmlWriter6.8 and the
// BrtBundleSh record (HyperlinkRecord2.2) write it as the sheet's name; jvp() is the name under the short name Worksheet2
// gives it (StringRecord.2 writes it).
internal partial class SheetContext
{
    internal int juy() => Worksheet.Count();

    internal int GetSheetIndex() => Worksheet.Count();

    internal int Index() => Worksheet.Count();

    internal int GetIndex() => Worksheet.Count();

    internal string jsx() => Worksheet.SheetName();

    internal string GetName() => Worksheet.SheetName();

    internal string Name() => Worksheet.SheetName();

    internal string GetSheetName() => Worksheet.SheetName();

    internal string jvp() => Worksheet.jvp();
}
