// Other names of built types: the workbook font list holds FontInfo2 items (its readers add them), so
// the callers that name the item ExcelFont (the second rendering, ExcelFont.cs, out) take the same class.
global using ExcelFont = global::FontInfo2;
// The font scheme (none / major / minor) under the name the BIFF font readers give it (ValueConverter2.ParseBoolean,
// StyleRecordParser): FontInfo2 keeps it as ConnectorKind2 (SetNameMode, LineMode).
global using FontSchemeType = global::ConnectorKind2;
