// Written from its caller (ListStyleWriter, a list level's LVL character properties): the owner style sheet and the font indexes
// sprmCRgFtc0 (19023, FontIndex) and sprmCRgFtc1 (19024, the far-east font, FillIndex here).
using Spire.CompoundFile.Doc;

internal partial class CellFormat3
{
	internal void SetOwner(StyleSheet2 owner)
	{
		SharedStrings = owner;
	}

	internal StyleSheet2 FontTable()
	{
		return SharedStrings;
	}

	internal void SetAsciiFontIndex(ushort index)
	{
		FontIndex = index;
	}

	internal void SetFarEastFontIndex(ushort index)
	{
		FillIndex = index;
	}
}
