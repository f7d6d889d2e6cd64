// Written from its callers: another name under which the sheet-export code names a type that stands once.
// The sheet's tab state of the Worksheet2 model: Worksheet2.BorderStyle() returns it by the file's numbers 0/1/2 (visible,
// hidden, very hidden), the sheet-part reader passes SheetState (EnumTextConverter2.ParseLineStyle) to SetBorderStyle, and
// XlsWorkbook's image export (MellaRio.Core.Spreadsheet.XlsWorkbook.cs) hides and shows sheets with Visible/Hidden.
global using ViewMode3 = global::SheetState;
