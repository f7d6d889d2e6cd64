// Written from its callers: PlcTable, the .doc PLC base of ResourceTable ([MS-DOC] PLC: n+1 CPs, then n data elements), AnnotationItem ([MS-DOC] ATRDPre10), ResourceTable's fields and FootnoteTable's read from the FIB slots.
using System;
using System.Collections.Generic;
using System.IO;
using WelriTec;

internal class PlcTable
{
	private int[] m_positions;
	private int m_lastPosition;

	internal PlcTable()
	{
		Initialize();
	}

	internal PlcTable(Stream stream, FileInformationBlock fib)
	{
		Initialize();
		Load(stream, fib);
	}

	protected BinaryReader Reader { get; private set; }

	protected BinaryWriter Writer { get; private set; }

	protected FileInformationBlock Fib { get; private set; }

	/// <summary>
	/// The CPs of the entries (the PLC's aCP without its closing CP).
	/// </summary>
	protected List<int> CharacterPositions { get; private set; }

	/// <summary>
	/// A second CP array kept beside the PLC (for comments, the text starts of each comment story).
	/// </summary>
	internal List<int> PositionList { get; private set; }

	internal int[] Positions
	{
		get
		{
			if (m_positions == null)
			{
				m_positions = CharacterPositions.ToArray();
			}
			return m_positions;
		}
	}

	internal int ItemCount()
	{
		return CharacterPositions.Count;
	}

	internal virtual void Load(Stream stream, FileInformationBlock fib)
	{
		Fib = fib;
		Reader = new BinaryReader(stream);
		ReadPositionTable();
		WriteHeader();
	}

	internal virtual void Save(Stream stream, FileInformationBlock fib)
	{
		Fib = fib;
		Writer = new BinaryWriter(stream);
		WriteEntries();
		WriteFooter();
		Writer.Flush();
	}

	protected virtual void Initialize()
	{
		CharacterPositions = new List<int>();
		PositionList = new List<int>();
		m_positions = null;
		m_lastPosition = -1;
	}

	protected virtual void ReadPositionTable()
	{
	}

	protected virtual void WriteHeader()
	{
	}

	protected virtual void ReadEntry(BinaryReader reader, int index, int count)
	{
	}

	protected virtual void WriteEntries()
	{
	}

	protected virtual void WriteFooter()
	{
	}

	protected void AddPosition(int position)
	{
		CharacterPositions.Add(position);
		m_positions = null;
	}

	/// <summary>
	/// Reads count CPs at the reader's position into PositionList.
	/// </summary>
	protected void ReadPositions(int count)
	{
		for (int index = 0; index < count; index++)
		{
			PositionList.Add(Reader.ReadInt32());
		}
	}

	/// <summary>
	/// Reads a PLC of size bytes at the reader's position: n+1 CPs, then n elements of entrySize bytes each.
	/// </summary>
	protected void ReadEntries(int size, int entrySize)
	{
		int count = (size - 4) / (4 + entrySize);
		for (int index = 0; index < count; index++)
		{
			CharacterPositions.Add(Reader.ReadInt32());
		}
		m_lastPosition = Reader.ReadInt32();
		for (int index = 0; index < count; index++)
		{
			ReadEntry(Reader, index, count);
		}
	}

	protected void FinishEntries()
	{
		m_positions = CharacterPositions.ToArray();
	}

	/// <summary>
	/// Writes the CPs and the closing CP: the one read, or for a new table the end of the main text.
	/// </summary>
	protected void WritePositions(List<int> positions)
	{
		foreach (int position in positions)
		{
			Writer.Write(position);
		}
		Writer.Write(m_lastPosition >= 0 ? m_lastPosition : Fib.GetMainTextLength() + 1);
	}

	protected void WritePositionList()
	{
		foreach (int position in PositionList)
		{
			Writer.Write(position);
		}
	}
}

/// <summary>
/// One comment's reference data ([MS-DOC] ATRDPre10, 30 bytes): initials, author index, bookmark tag.
/// </summary>
internal partial class AnnotationItem
{
	private string m_initial = "";
	private short m_authorIndex;
	private short m_bitsNotUsed;
	private short m_grfNotUsed;
	private int m_bookmarkKey = -1;

	internal AnnotationItem()
	{
	}

	internal AnnotationItem(BinaryReader reader)
	{
		// xstUsrInitl: a character count, then room for 9 UTF-16 characters.
		int length = reader.ReadInt16();
		byte[] chars = reader.ReadBytes(18);
		m_initial = System.Text.Encoding.Unicode.GetString(chars, 0, Math.Min(Math.Max(length, 0), 9) * 2);
		m_authorIndex = reader.ReadInt16();
		m_bitsNotUsed = reader.ReadInt16();
		m_grfNotUsed = reader.ReadInt16();
		m_bookmarkKey = reader.ReadInt32();
	}

	internal string GetInitial()
	{
		return m_initial;
	}

	internal int GetAuthorIndex()
	{
		return m_authorIndex;
	}

	internal int GetBookmarkKey()
	{
		return m_bookmarkKey;
	}

	internal int GetTagBookmark()
	{
		return m_bookmarkKey;
	}

	internal void Write(BinaryWriter writer)
	{
		string initial = m_initial.Length > 9 ? m_initial.Substring(0, 9) : m_initial;
		byte[] chars = new byte[18];
		System.Text.Encoding.Unicode.GetBytes(initial, 0, initial.Length, chars, 0);
		writer.Write((short)initial.Length);
		writer.Write(chars);
		writer.Write(m_authorIndex);
		writer.Write(m_bitsNotUsed);
		writer.Write(m_grfNotUsed);
		writer.Write(m_bookmarkKey);
	}
}

internal partial class ResourceTable
{
	private int m_cachedIndex;
	private AnnotationItem m_cachedItem;
	private ExtentMap m_extents;
	private List<string> m_strings;

	protected List<AnnotationItem> Items { get; } = new List<AnnotationItem>();

	internal partial class Extent
	{
		private int m_start;
		private int m_end;
	}

	internal partial class ExtentMap
	{
		private List<int> m_keys;
		private int m_keyCount;
		private ListLevelTable m_table;
	}
}

internal partial class FootnoteTable
{
	/// <summary>
	/// Reads the note tables from the table stream at the FIB's slots: the reference table (PlcffndRef/PlcfendRef)
	/// and the note text positions (PlcffndTxt/PlcfendTxt).
	/// </summary>
	internal FootnoteTable(FootnoteType type, Stream stream, FileInformationBlock fib)
		: this(type)
	{
		bool isFootnote = type == FootnoteType.Footnote;
		BinaryReader reader = new BinaryReader(stream);
		references.dnl(reader, isFootnote ? new DataSection(fib.FootnotesOffset(), fib.FootnotesLength()) : new DataSection(fib.EndnotesOffset(), fib.EndnotesLength()));
		positions.dnl(reader, isFootnote ? new DataSection(fib.Clx.Slot3.int_0, fib.Clx.Slot3.int_1) : new DataSection(fib.Clx.Slot47.int_0, fib.Clx.Slot47.int_1));
	}

	internal int ItemCount()
	{
		return references.EntryCount();
	}

	/// <summary>
	/// Writes both tables at the stream's position and records their offsets and sizes in the FIB slots the read constructor reads.
	/// </summary>
	internal void Save(Stream stream, FileInformationBlock fib)
	{
		BinaryWriter writer = new BinaryWriter(stream);
		bool isFootnote = noteType == FootnoteType.Footnote;
		int position = (int)stream.Position;
		int length = references.dnk(writer);
		if (isFootnote)
		{
			fib.Clx.Slot2.int_0 = position;
			fib.Clx.Slot2.int_1 = length;
		}
		else
		{
			fib.Clx.Slot46.int_0 = position;
			fib.Clx.Slot46.int_1 = length;
		}
		position = (int)stream.Position;
		length = positions.dnk(writer);
		if (isFootnote)
		{
			fib.Clx.Slot3.int_0 = position;
			fib.Clx.Slot3.int_1 = length;
		}
		else
		{
			fib.Clx.Slot47.int_0 = position;
			fib.Clx.Slot47.int_1 = length;
		}
		writer.Flush();
	}
}
