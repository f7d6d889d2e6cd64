// Written from its callers (WordBinaryDocument.ReadPropertyBlob/WritePropertyBlob, ReadCharacterFormatData/WriteCharacterFormatData,
// ReadDrawingGroup, WriteFootnotes/WriteEndnotes) and [MS-DOC]: two FibRgFcLcb97 pairs kept as read, the proofing state and the note
// options of the Dop record ContextSource, and the note options the note table is handed before it is saved.

internal partial class FileInformationBlock
{
	// StwUser (pair 60): the document variables, kept as read (the import hands them to Document.Variables; DocumentExporter.6.3
	// hands Document.Variables.ToBytes() back as TrailerBytes, WordDocumentWriter's name for WordBinaryDocument.PropertyBlob).
	internal int PropertyBlobOffset()
	{
		return Clx.Slot60.int_0;
	}

	internal void SetPropertyBlobOffset(int value)
	{
		Clx.Slot60.int_0 = value;
	}

	internal int PropertyBlobLength()
	{
		return Clx.Slot60.int_1;
	}

	internal void SetPropertyBlobLength(int value)
	{
		Clx.Slot60.int_1 = value;
	}

	// SttbfAssoc (pair 32): the associated strings (template, title, subject, ...), kept as read (the import keeps them as
	// Document.AssociatedStrings; the .doc export hands them back as SignatureBytes, WordBinaryDocument.CharacterFormatData).
	internal int CharacterFormatDataOffset()
	{
		return Clx.Slot32.int_0;
	}

	internal void SetCharacterFormatDataOffset(int value)
	{
		Clx.Slot32.int_0 = value;
	}

	internal int CharacterFormatDataLength()
	{
		return Clx.Slot32.int_1;
	}

	internal void SetCharacterFormatDataLength(int value)
	{
		Clx.Slot32.int_1 = value;
	}
}

internal partial class ContextSource
{
	// Dop97 starts after Dop95 (DopBase 84 bytes, Copts80 4 bytes), adt (2), doptypography (310) and dogrid (10): its first
	// flag word holds lvlDop (bits 1-4), fGramAllDone (bit 5) and fGramAllClean (bit 6), as DocumentSettingsCodec.3 reads them.
	private const int Dop97FlagsOffset = 410;

	/// <summary>
	/// The DopBase part of the record (the spelling state stands there, the grammar state in Dop97); the record keeps all its
	/// parts in one byte array, so this is the record itself.
	/// </summary>
	internal ContextSource Settings()
	{
		return this;
	}

	// DopBase byte 4: fSplAllDone (bit 6) and fSplAllClean (bit 7).
	internal WelriTec.ProofState SpellState()
	{
		return ToProofState((data[4] & 0x40) != 0, (data[4] & 0x80) != 0);
	}

	// Dop97 fGramAllDone and fGramAllClean; a record older than Dop97 has no grammar state.
	internal WelriTec.ProofState GrammarState()
	{
		if (data.Length < Dop97FlagsOffset + 2)
		{
			return WelriTec.ProofState.None;
		}
		ushort flags = GetUInt16(Dop97FlagsOffset);
		return ToProofState((flags & 0x20) != 0, (flags & 0x40) != 0);
	}

	// As the Dop readers do for the grammar flags: not done is none, done is clean or dirty.
	private static WelriTec.ProofState ToProofState(bool done, bool clean)
	{
		if (!done)
		{
			return WelriTec.ProofState.None;
		}
		return clean ? WelriTec.ProofState.Clean : WelriTec.ProofState.Dirty;
	}

	// DopBase bytes 2-3: rncFtn (bits 0-1, where numbering restarts) and nFtn (bits 2-15, the first footnote number).
	internal ushort FootnoteOptions()
	{
		return GetUInt16(2);
	}

	// DopBase bytes 52-53: rncEdn (bits 0-1) and nEdn (bits 2-15), the same for endnotes.
	internal ushort EndnoteOptions()
	{
		return GetUInt16(52);
	}
}

internal partial class FootnoteTable
{
	// The numbering options of the notes (rnc/n word of the Dop) the table is saved with.
	private ushort options;

	internal void SetOptions(ushort value)
	{
		options = value;
	}
}
