// Written from its callers: names of the picture fill's second rendering (DocumentProtection, the texture
// part of CellFormat9; twin WorkbookEncryption of CellFormat2) joined to the built types its twin uses.
// The picture format kind (CellFormat4.Fill): DocumentProtection, CellFormat9 and CellTokenMapper.ParseTokenKind5 (ToDisplayString/
// ParseVisibilityState, twin EnumTextConverter2.ToText/ParseAlignmentMode2) name it FormulaKind.
global using FormulaKind = global::AlignmentMode2;
