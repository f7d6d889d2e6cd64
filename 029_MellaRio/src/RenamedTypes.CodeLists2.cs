// Type names the callers use for code lists held under another name.
// CellKey = TableStyleElementType: CellTokenMapper.ParseStatusCode parses/prints a 28-name list (the 28 ECMA-376 ST_TableStyleType
// names), the table style writer (StylesheetWriter) writes each element's key, size and dxf as tableStyleElement, and
// ThemeStyleFactory.cs (out of the build) names CellKey.WholeTable, HeaderRow, TotalRow, FirstColumn ... PageFieldValues.
global using CellKey = global::TableStyleElementType;
