// Enum held by no folder: the xlsx sheet states (sheet state attribute, ECMA-376 ST_SheetState) under
// WorksheetVisibility's numbers (the workbook part writer casts the sheet's visibility and writes the camel-cased name).
internal enum XLSXVisibility
{
    Visible = 0,
    Hidden = 1,
    VeryHidden = 2
}
