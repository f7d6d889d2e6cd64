// Written from its callers (ListStyleWriter, a list level's LVL character properties; WordDocumentWriter, a footnote's symbol mark): the owner style sheet and the font indexes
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

	// Puts the font in the owner's font table when it is not there yet (a symbol's font, as DocumentExporter.4.2 WriteSymbol does).
	internal void AddFont(string fontName)
	{
		if (FontTable().GetNameIndex(fontName) == -1)
		{
			FontTable().AddName(fontName);
		}
	}

	// sprmCSymbol (0x6A09): the symbol's font index and character.
	internal void SetSymbol(FrameHeader symbol)
	{
		Entries.SetValue(27145, symbol.ToBytes());
	}
}
