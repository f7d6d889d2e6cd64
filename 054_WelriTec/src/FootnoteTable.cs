/*
 * Holds the reference table and the position table for either footnotes or endnotes, loaded from
 * and saved to the data sections named by the file information block. The reading constructor
 * takes Slot2 and Slot3 for footnotes and Slot46 and Slot47 otherwise. WritePositions writes both
 * tables back to back and stores each table's start offset, paired with the value its write
 * returns, in the matching slots. GetNoteReference pairs a reference at index i with the positions
 * at i and i + 1.
 */
using System;
using System.IO;
using WelriTec;

internal partial class FootnoteTable
{
	private readonly FootnoteType noteType;

	private readonly EntryCollection references;

	private readonly DefaultRecord positions;

	internal FootnoteTable(FootnoteType type)
	{
		noteType = type;
		references = new EntryCollection();
		positions = new DefaultRecord();
	}

	internal FootnoteTable(FootnoteType type, FileInformationBlock fib, BinaryReader stream)
		: this(type)
	{
		// Any type other than Footnote reads the endnote slots.
		bool num = type == FootnoteType.Footnote;
		EntryCollection fileSpecialCharactersEnd = references;
		BinaryReader reader = stream;
		DataSection refTableOffset;
		if (num)
		{
			refTableOffset = fib.Clx.Slot2;
		}
		else
		{
			refTableOffset = fib.Clx.Slot46;
		}
		fileSpecialCharactersEnd.dnl(reader, refTableOffset);
		DefaultRecord footnoteReferenceCharacterPositions = positions;
		BinaryReader reader2 = stream;
		DataSection refTableOffset2 = (num ? fib.Clx.Slot3 : fib.Clx.Slot47);
		footnoteReferenceCharacterPositions.dnl(reader2, refTableOffset2);
	}

	internal void WritePositions(FileInformationBlock fib, BinaryWriter stream)
	{
		// The start offset is captured before each table is written, so each section begins where
		// that table's bytes begin.
		int position = (int)stream.BaseStream.Position;
		int num = references.dnk(stream);
		DataSection item = new DataSection(position, num);
		position = (int)stream.BaseStream.Position;
		num = positions.dnk(stream);
		DataSection item2 = new DataSection(position, num);
		// Unlike the reading constructor, any type other than Footnote or Endnote throws here,
		// after both tables have already gone to the stream.
		switch (noteType)
		{
		case FootnoteType.Footnote:
			fib.Clx.Slot2 = item;
			fib.Clx.Slot3 = item2;
			return;
		case FootnoteType.Endnote:
			fib.Clx.Slot46 = item;
			fib.Clx.Slot47 = item2;
			return;
		default:
			throw new InvalidOperationException(BookmarkStart.b("", 3));
		}
	}

	internal FlaggedIntRange GetNoteReference(int cpOffset)
	{
		int num = references.dmu(cpOffset);
		// A negative lookup result means no reference matches cpOffset, so the caller gets null.
		if (num < 0)
		{
			return null;
		}
		return new FlaggedIntRange(positions.dnf(num), positions.dnf(num + 1), references[num].Value);
	}

	internal void SetAutoNumbered(int cp, bool automatic)
	{
		references.dmz(cp, new FlagRecord
		{
			Value = automatic
		});
	}

	internal void ClearNoteText(int cp)
	{
		positions.dmz(cp, null);
	}

	internal void RemovePosition(int offset)
	{
		positions.dnb(offset);
	}

	/// <summary>
	/// Any type other than Footnote maps to Endnote.
	/// </summary>
	internal static WelriTec.Documents.Converters.BinaryDoc.SubDocumentType GetNumberFormat(FootnoteType type)
	{
		if (type != FootnoteType.Footnote)
		{
			return WelriTec.Documents.Converters.BinaryDoc.SubDocumentType.Endnote;
		}
		return WelriTec.Documents.Converters.BinaryDoc.SubDocumentType.Footnote;
	}

	internal FootnoteType NoteType
	{
		get
		{
			return noteType;
		}
	}

	internal EntryCollection ReferenceMap
	{
		get
		{
			return references;
		}
	}

	internal DefaultRecord PositionMap
	{
		get
		{
			return positions;
		}
	}
}
