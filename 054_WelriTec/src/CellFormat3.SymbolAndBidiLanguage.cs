// Names CellFormat3's callers use: the run's symbol (sprmCSymbol operand) as SubdocumentWriters' footnote reader reads it, and the
// complex-script language (sprmCLidBi, 0x485F, held by the Offset property) as CharacterSprmHelper sets it beside the two lid fields.
internal partial class CellFormat3
{
	internal ByteBlob ego()
	{
		return Data;
	}

	internal void efg(short value)
	{
		Offset = value;
	}
}
