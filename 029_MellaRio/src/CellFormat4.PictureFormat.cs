// Written from its callers: the picture format options (PicF: the stretch/stack kind Fill, the
// Scale, the flags) are made with no arguments by the picture fills (WorkbookEncryption, DocumentProtection, CellFormat2,
// CellFormat9.2) and the readers; the constructors of CellFormat4.IsEquivalentTo.cs, joined as the other half of this class, left it
// without its implicit parameterless one. The field initialisers of CellFormat4.cs give the defaults.
internal partial class CellFormat4
{
	internal CellFormat4()
	{
	}
}
