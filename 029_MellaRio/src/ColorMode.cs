// Written from its callers: ColorMode, the colour kind of ColorSpec (out, a second rendering of ColorValue2),
// is ColorValue2's kind FormulaErrorKind under another name. The casts number it alike: (ColorMode)2 is RGB (an ARGB value,
// StyleCollection3, CellFormat2.2), (ColorMode)3 the palette colour a copy to another workbook turns into RGB (CellFormat2.2,
// as CellFormat7/SheetShape/FontFormat do for Indexed), (ColorMode)4 a theme index with its tint (SheetItemList, as its twin
// PageList sets FormulaErrorKind.Name = Theme).
global using ColorMode = global::FormulaErrorKind;
