// Other names of built types (session 19, MR3): the workbook font list holds FontInfo2 items (its readers add them), so
// the callers that name the item ExcelFont (the second rendering, ExcelFont.cs, out) take the same class.
global using ExcelFont = global::FontInfo2;
