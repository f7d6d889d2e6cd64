// Written from its callers: the DocxPackageWriter table of embedded OLE objects (.27 WriteOleObject).
using System.Collections.Generic;

internal partial class DocxPackageWriter
{
	private Dictionary<string, string> oleRelationIds;

	// The relationship id each embedded OLE object got, by its storage name: an object met again (a copy of the
	// same storage) refers to the part already written.
	internal Dictionary<string, string> GetOleRelationIds()
	{
		if (this.oleRelationIds == null)
		{
			this.oleRelationIds = new Dictionary<string, string>();
		}
		return this.oleRelationIds;
	}
}

/// <summary>
/// Written from its callers (WordBinaryDocument.ReadListTable/WriteListTable/BuildListFormats, ChunkWriter.SaveBookmarkStart/
/// RemoveBookmark, ResourceTable.ExtentMap) and [MS-DOC] PlcfBkf/PlcfBkl/BKF: the start and end positions of the bookmarks
/// whose names stand in the string table beside it (SttbfBkmk), or of the annotation ranges (PlcfAtnBkf/PlcfAtnBkl).
/// Entry i is the bookmark of name i; its end is read through BKF.ibkl, the index of its position in PlcfBkl.
/// </summary>
internal class ListLevelTable
{
	private readonly System.Collections.Generic.List<int> starts = new System.Collections.Generic.List<int>();

	private readonly System.Collections.Generic.List<int> ends = new System.Collections.Generic.List<int>();

	// BKF.bkc of each entry: itcFirst (bits 0-6), fPub (bit 7), itcLim (bits 8-13), fNative (bit 14), fCol (bit 15).
	private readonly System.Collections.Generic.List<ushort> flags = new System.Collections.Generic.List<ushort>();

	internal ListLevelTable()
	{
	}

	internal ListLevelTable(System.IO.Stream stream, int count, int startsOffset, int startsSize, int endsOffset, int endsSize)
	{
		System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
		// PlcfBkf: n + 1 positions, then n four-byte BKFs; PlcfBkl: n + 1 positions only.
		int startCount = startsSize > 4 ? (startsSize - 4) / 8 : 0;
		int endCount = endsSize > 4 ? (endsSize - 4) / 4 : 0;
		int[] endPositions = new int[endCount];
		stream.Position = endsOffset;
		for (int i = 0; i < endCount; i++)
		{
			endPositions[i] = reader.ReadInt32();
		}
		if (startCount > count)
		{
			startCount = count;
		}
		int bkfCount = startsSize > 4 ? (startsSize - 4) / 8 : 0;
		for (int i = 0; i < startCount; i++)
		{
			stream.Position = startsOffset + 4 * i;
			this.starts.Add(reader.ReadInt32());
			stream.Position = startsOffset + 4 * (bkfCount + 1) + 4 * i;
			short ibkl = reader.ReadInt16();
			this.flags.Add(reader.ReadUInt16());
			this.ends.Add(ibkl >= 0 && ibkl < endCount ? endPositions[ibkl] : -1);
		}
	}

	internal int GetCount()
	{
		return this.starts.Count;
	}

	internal int GetStart(int index)
	{
		return this.starts[index];
	}

	internal int GetEnd(int index)
	{
		return this.ends[index];
	}

	internal void AddStart(int position)
	{
		this.starts.Add(position);
		this.ends.Add(-1);
		this.flags.Add(0);
	}

	internal void SetEnd(int index, int position)
	{
		this.ends[index] = position;
	}

	// The names ChunkWriter gives them: a bookmark opened at the position, and closed at the position.
	internal void mle(int position)
	{
		this.AddStart(position);
	}

	internal void mld(int index, int position)
	{
		this.SetEnd(index, position);
	}

	// The bookmark covers table columns (BKF.fCol); its first column (itcFirst); its column limit (itcLim).
	internal void mla(int index, bool isColumn)
	{
		this.flags[index] = (ushort)(isColumn ? this.flags[index] | 0x8000 : this.flags[index] & 0x7FFF);
	}

	internal void mla(int index, int firstColumn)
	{
		this.flags[index] = (ushort)((this.flags[index] & ~0x7F) | (firstColumn & 0x7F));
	}

	internal void mkz(int index, int columnLimit)
	{
		this.flags[index] = (ushort)((this.flags[index] & ~0x3F00) | ((columnLimit & 0x3F) << 8));
	}

	// The pieces of entry i the chunk reader's bookmark takes (WordBinaryDocument.BuildListFormats).
	internal int StartAt(int index)
	{
		return this.starts[index];
	}

	internal int FormatAt(int index)
	{
		return this.ends[index];
	}

	internal bool TextAt(int index)
	{
		return (this.flags[index] & 0x8000) != 0;
	}

	internal int AlignmentAt(int index)
	{
		return this.flags[index] & 0x7F;
	}

	internal int StyleAt(int index)
	{
		return (this.flags[index] >> 8) & 0x3F;
	}

	/// <summary>
	/// Writes PlcfBkf and PlcfBkl at the stream's position and enters them in the file information block (pairs 22, 23).
	/// Both position lists end with <paramref name="lastPosition" />; the ends are written in ascending order and each
	/// BKF.ibkl gives the place of its bookmark's end among them.
	/// </summary>
	internal void Save(System.IO.Stream stream, FileInformationBlock fib, int lastPosition)
	{
		int count = this.starts.Count;
		if (count == 0)
		{
			return;
		}
		int[] order = new int[count];
		int[] sortedEnds = new int[count];
		for (int i = 0; i < count; i++)
		{
			order[i] = i;
			sortedEnds[i] = this.ends[i];
		}
		System.Array.Sort(sortedEnds, order);
		int[] ibkl = new int[count];
		for (int i = 0; i < count; i++)
		{
			ibkl[order[i]] = i;
		}
		System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
		fib.Clx.Slot22.int_0 = (int)stream.Position;
		for (int i = 0; i < count; i++)
		{
			writer.Write(this.starts[i]);
		}
		writer.Write(lastPosition);
		for (int i = 0; i < count; i++)
		{
			writer.Write((short)ibkl[i]);
			writer.Write(this.flags[i]);
		}
		fib.Clx.Slot22.int_1 = (int)stream.Position - fib.Clx.Slot22.int_0;
		fib.Clx.Slot23.int_0 = (int)stream.Position;
		for (int i = 0; i < count; i++)
		{
			writer.Write(sortedEnds[i]);
		}
		writer.Write(lastPosition);
		fib.Clx.Slot23.int_1 = (int)stream.Position - fib.Clx.Slot23.int_0;
		writer.Flush();
	}
}

/// <summary>
/// Written from its callers (WordBinaryDocument.BuildListFormats, DocumentChunkReader's bookmark walk): one bookmark of the
/// .doc file as the chunk reader meets it: its start and end positions and, for a bookmark over table columns (BKF.fCol),
/// its first column and column limit on the start and the end side; the reader marks a side done (int.MaxValue, -1) once
/// it has met it, and puts a copy back (CommitBlock) by the entry's index.
/// </summary>
internal class ChunkBlock
{
	private string name;

	private int start;

	private int end;

	private int startColumn;

	private int endColumn;

	private int index;

	internal ChunkBlock(string name, int start, int end, bool isColumn, int firstColumn, int columnLimit)
	{
		this.name = name;
		this.start = start;
		this.end = end;
		this.startColumn = isColumn ? firstColumn : -1;
		this.endColumn = isColumn ? columnLimit : -1;
	}

	internal void SetIndex(int value)
	{
		this.index = value;
	}

	internal int hrf()
	{
		return this.index;
	}

	// The start position.
	internal int hra()
	{
		return this.start;
	}

	internal void hrb(int value)
	{
		this.start = value;
	}

	// The end position.
	internal int hrc()
	{
		return this.end;
	}

	internal void hra(int value)
	{
		this.end = value;
	}

	// The column on the start side.
	internal int hre()
	{
		return this.startColumn;
	}

	internal void hqz(int value)
	{
		this.startColumn = value;
	}

	// The column on the end side.
	internal int hqz()
	{
		return this.endColumn;
	}

	internal void hrd(int value)
	{
		this.endColumn = value;
	}

	// A copy, taken before the reader marks a side of the entry done.
	internal ChunkBlock hrb()
	{
		return (ChunkBlock)this.MemberwiseClone();
	}
}
