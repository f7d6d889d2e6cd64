// Written from its callers (the .doc load SubdocumentWriters.WriteDocumentOptions, which handed the
// binary Dop record to the settings model's DOP) and [MS-DOC] Dop: the copy of the Dop fields the built code reads from the
// settings model (the page layout reads MirrorMargins, the docx settings writer the hyphenation, form-shading, book-fold,
// font-embedding and protection-enforcement options). The settings names and bits follow the out twin Dop readers
// DocumentSettingsCodec.3 ReadDocumentSettings and DopSerializer.2 Read; the twin load step is 055 DocumentWriter2.ReadDop.
// The saved view and zoom are the document's ViewSetup (SubdocumentWriters.WriteViewAndSettings copies them).

internal partial class ContextSource
{
	// Dop2002 (bytes 544-593): its first flag word, after 4 unused bytes, holds fReverseFolio (bit 7).
	private const int Dop2002FlagsOffset = 548;

	private const int Dop2002End = 594;

	// DopBase bytes 6-7: fMirrorMargins (bit 5).
	internal bool MirrorMargins()
	{
		return (GetUInt16(6) & 0x0020) != 0;
	}

	// DopBase bytes 6-7: fEmbedFonts (bit 15).
	internal bool EmbedTrueTypeFonts()
	{
		return (GetUInt16(6) & 0x8000) != 0;
	}

	// DopBase bytes 4-5: fHyphCapitals (bit 11) clear.
	internal bool DoNotHyphenateCaps()
	{
		return (GetUInt16(4) & 0x0800) == 0;
	}

	// DopBase bytes 4-5: fAutoHyphen (bit 12).
	internal bool AutoHyphenation()
	{
		return (GetUInt16(4) & 0x1000) != 0;
	}

	// DopBase dxaHotZ, in twips.
	internal ushort HyphenationZone()
	{
		return GetUInt16(14);
	}

	// DopBase cConsecHypLim.
	internal ushort ConsecutiveHyphenLimit()
	{
		return GetUInt16(16);
	}

	// DopBase bytes 54-55 (after rncEdn/nEdn): fShadeFormData (bit 12) clear.
	internal bool DoNotShadeFormData()
	{
		return (GetUInt16(54) & 0x1000) == 0;
	}

	// Dop2002 fReverseFolio; a record older than Dop2002 has none.
	internal bool BookFoldReversePrinting()
	{
		return data.Length >= Dop2002End && (data[Dop2002FlagsOffset] & 0x80) != 0;
	}

	// Dop2003 fEnforceDocProt; a record older than Dop2003 has only the lock flags, which Protection() reads as enforced
	// (the twin 055 DocumentWriter2 sets EnforceDocProt together with the protection kind it copies).
	internal bool EnforceDocumentProtection()
	{
		if (data.Length < Dop2003End)
		{
			return Protection() != WelriTec.ProtectionType.NoProtection;
		}
		return (data[Dop2003Start + 4] & 0x08) != 0;
	}
}

internal partial class SettingsModel
{
	/// <summary>
	/// Takes the settings a .doc file keeps in its Dop record.
	/// </summary>
	internal void ReadDop(ContextSource dop)
	{
		FacingPages = dop.FacingPages();
		MirrorMargins = dop.MirrorMargins();
		EmbedTrueTypeFonts = dop.EmbedTrueTypeFonts();
		DoNotHyphenateCaps = dop.DoNotHyphenateCaps();
		AutoHyphenation = dop.AutoHyphenation();
		HyphenationZone = dop.HyphenationZone();
		ConsecutiveHyphenLimit = dop.ConsecutiveHyphenLimit();
		DoNotShadeFormData = dop.DoNotShadeFormData();
		BookFoldReversePrinting = dop.BookFoldReversePrinting();
		EnforceDocumentProtection = dop.EnforceDocumentProtection();
	}
}
