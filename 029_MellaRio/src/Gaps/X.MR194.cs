// Written from its callers (session 28, MR194): names of the picture fill's second rendering (DocumentProtection, the texture
// part of CellFormat9; twin WorkbookEncryption of CellFormat2) joined to the built types its twin uses.
// The preset kind of the picture fill: DocumentProtection.KindFromByte is WorkbookEncryption.MapEncryptionType
// (CodeN = (ChannelKind)N); its names are members of ChannelKind.
global using CodePageKind = global::ChannelKind;
// The picture fill's tile settings (DocumentProtection's second encryptor, made by CellFormat9.ApplyDescriptor): src/PageSetup7.cs
// is a second rendering of PageLayout3 field for field (two EMU lengths, two thousandths defaulting to 100000, two kinds).
global using PageSetup7 = global::PageLayout3;
// The picture format kind (CellFormat4.Fill): DocumentProtection, CellFormat9 and CellTokenMapper.18 (ToDisplayString/
// ParseVisibilityState, twin EnumTextConverter2.ToText/ParseAlignmentMode2) name it FormulaKind.
global using FormulaKind = global::AlignmentMode2;
