/*
 * Keeps, for the Main and HeaderFooter subdocuments, three position-keyed tables of format, piece
 * and style entries, and moves them to and from a binary stream. Load seeks to each table using
 * the offsets and lengths held in a RecordBlock. Save writes the tables one after another from the
 * current stream position and writes their new offsets and lengths back into the block. Each table
 * on disk is n+1 uint32 positions followed by n fixed-size entries. Entries can also be added in
 * code, and the piece lists answer index-to-position and offset lookups.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelriTec.Collections;
using WelriTec.Core;

[CLSCompliant(false)]
internal class ShapeTable : BinaryStreamHelper
{
	/// <summary>
	/// Set by Load and Save; every read and write helper uses it, so it must be assigned before any
	/// of them runs.
	/// </summary>
	private Stream stream;
	/// <summary>
	/// Outer key is the subdocument, inner key is the entry's starting position, so entries stay
	/// ordered by position within each subdocument.
	/// </summary>
	private SortedItemList<WelriTec.Core.WordSubdocument, SortedItemList<int, ShapeFormat>> formatEntries;
	private SortedItemList<WelriTec.Core.WordSubdocument, SortedItemList<int, StyleEntry>> styleEntries;
	private SortedItemList<WelriTec.Core.WordSubdocument, SortedItemList<int, PieceEntry>> pieceEntries;
	/// <summary>
	/// Each of these accessors returns null when the subdocument has no table, so callers must
	/// check for null before using the list.
	/// </summary>
	internal SortedItemList<int, ShapeFormat> MainFormatEntries
	{
		get
		{
			if (formatEntries.ContainsKey(WelriTec.Core.WordSubdocument.Main))
			{
				return formatEntries[WelriTec.Core.WordSubdocument.Main];
			}
			return null;
		}
	}
	internal SortedItemList<int, StyleEntry> HeaderStyleEntries
	{
		get
		{
			if (styleEntries.ContainsKey(WelriTec.Core.WordSubdocument.HeaderFooter))
			{
				return styleEntries[WelriTec.Core.WordSubdocument.HeaderFooter];
			}
			return null;
		}
	}
	internal SortedItemList<int, PieceEntry> HeaderPieceEntries
	{
		get
		{
			if (pieceEntries.ContainsKey(WelriTec.Core.WordSubdocument.HeaderFooter))
			{
				return pieceEntries[WelriTec.Core.WordSubdocument.HeaderFooter];
			}
			return null;
		}
	}
	internal SortedItemList<int, StyleEntry> MainStyleEntries
	{
		get
		{
			if (styleEntries.ContainsKey(WelriTec.Core.WordSubdocument.Main))
			{
				return styleEntries[WelriTec.Core.WordSubdocument.Main];
			}
			return null;
		}
	}
	internal SortedItemList<int, PieceEntry> MainPieceEntries
	{
		get
		{
			if (pieceEntries.ContainsKey(WelriTec.Core.WordSubdocument.Main))
			{
				return pieceEntries[WelriTec.Core.WordSubdocument.Main];
			}
			return null;
		}
	}
	internal SortedItemList<int, ShapeFormat> HeaderFormatEntries
	{
		get
		{
			if (formatEntries.ContainsKey(WelriTec.Core.WordSubdocument.HeaderFooter))
			{
				return formatEntries[WelriTec.Core.WordSubdocument.HeaderFooter];
			}
			return null;
		}
	}
	/// <summary>
	/// Adds up format and piece entries for both subdocuments; style entries are not counted.
	/// </summary>
	internal int EntryCount
	{
		get
		{
			int result = 0;
			if (MainFormatEntries != null)
			{
				result = MainFormatEntries.Count;
			}
			if (HeaderFormatEntries != null)
			{
				result += HeaderFormatEntries.Count;
			}
			if (HeaderPieceEntries != null)
			{
				result += HeaderPieceEntries.Count;
			}
			if (MainPieceEntries != null)
			{
				result += MainPieceEntries.Count;
			}
			return result;
		}
	}
	/// <summary>
	/// Closing position written after the style keys on Save; only AddPieceAndStyleEntries assigns
	/// these, so after a plain Load they stay zero.
	/// </summary>
	private int mainStyleLimit;
	private int headerStyleLimit;
	/// <summary>
	/// Chains to the parameterless constructor so the three dictionaries exist before Load fills
	/// them.
	/// </summary>
	internal ShapeTable(RecordBlock block, Stream stream): this()
	{
		this.Load(stream, block);
	}
	internal ShapeTable()
	{
		this.formatEntries = new SortedItemList<WordSubdocument, SortedItemList<int, ShapeFormat>>();
		this.styleEntries = new SortedItemList<WordSubdocument, SortedItemList<int, StyleEntry>>();
		this.pieceEntries = new SortedItemList<WordSubdocument, SortedItemList<int, PieceEntry>>();
	}
	/// <summary>
	/// Creates the subdocument's list on first use; a position that is already present goes to
	/// SortedItemList.Add unchanged.
	/// </summary>
	internal void AddFormatEntry(ShapeFormat format, WelriTec.Core.WordSubdocument subdocument, int position)
	{
		SortedItemList<int, ShapeFormat> sortedItemList;
		if (!formatEntries.ContainsKey(subdocument))
		{
			sortedItemList = new SortedItemList<int, ShapeFormat>();
			formatEntries.Add(subdocument, sortedItemList);
		}
		formatEntries[subdocument].Add(position, format);
	}
	/// <summary>
	/// Stores the piece and the style under the same position, creating either list if it is
	/// missing.
	/// </summary>
	internal void AddPieceAndStyleEntries(WelriTec.Core.WordSubdocument subdocument, PieceEntry piece, StyleEntry style, int position)
	{
		if (!pieceEntries.ContainsKey(subdocument))
		{
			SortedItemList<int, PieceEntry> sortedItemList = new SortedItemList<int, PieceEntry>();
			pieceEntries.Add(subdocument, sortedItemList);
		}
		pieceEntries[subdocument].Add(position, piece);
		if (!styleEntries.ContainsKey(subdocument))
		{
			SortedItemList<int, StyleEntry> sortedItemList2 = new SortedItemList<int, StyleEntry>();
			styleEntries.Add(subdocument, sortedItemList2);
		}
		styleEntries[subdocument].Add(position, style);
		// The latest call sets the style limit for its subdocument, e.g. position 40 gives a limit
		// of 43.
		if (subdocument == WelriTec.Core.WordSubdocument.Main)
		{
			mainStyleLimit = position + 3;
		}
		if (subdocument == WelriTec.Core.WordSubdocument.HeaderFooter)
		{
			headerStyleLimit = position + 3;
		}
	}
	/// <summary>
	/// Each read seeks to its own offset first, so the order of these six calls does not change
	/// what is read.
	/// </summary>
	internal void Load(Stream stream, RecordBlock block)
	{
		this.stream = stream;
		this.ReadFormatEntries(WelriTec.Core.WordSubdocument.Main, block.MainFormatOffset, block.MainFormatLength);
		this.ReadFormatEntries(WelriTec.Core.WordSubdocument.HeaderFooter, block.HeaderFormatOffset, block.HeaderFormatLength);
		this.ReadPieceEntries(WelriTec.Core.WordSubdocument.Main, block.MainPieceOffset, block.MainPieceLength);
		this.ReadPieceEntries(WelriTec.Core.WordSubdocument.HeaderFooter, block.HeaderPieceOffset, block.HeaderPieceLength);
		this.ReadStyleEntries(WelriTec.Core.WordSubdocument.Main, block.MainStyleOffset, block.MainStyleLength);
		this.ReadStyleEntries(WelriTec.Core.WordSubdocument.HeaderFooter, block.HeaderStyleOffset, block.HeaderStyleLength);
	}
	/// <summary>
	/// The tables go out back to back in format, piece, style order, and their positions in the
	/// stream follow that order; a table that is absent is skipped and its block fields keep their
	/// earlier values.
	/// </summary>
	internal void Save(Stream stream, RecordBlock block, int mainLimit, int headerLimit)
	{
		this.stream = stream;
		this.SaveFormatEntries(block, mainLimit, headerLimit);
		this.SavePieceEntries(block, mainLimit, headerLimit);
		this.SaveStyleEntries(block);
	}
	/// <summary>
	/// Maps an index to a starting position in the piece list; an index equal to the count returns
	/// one past the end. With keys 0, 10 and 20, index 3 gives 20+3=23 and index 1 gives 10. If
	/// isHeader is set but no header pieces exist, the main list is used instead.
	/// </summary>
	internal int ComputeOffset(bool isHeader, int index)
	{
		if (isHeader && HeaderPieceEntries != null)
		{
			if (HeaderPieceEntries.Count == index)
			{
				// GetPieceKey returns -1 for an index out of range, so an index past the count
				// gives -1 rather than throwing.
				return this.GetPieceKey(HeaderPieceEntries, index - 1) + 3;
			}
			return this.GetPieceKey(this.HeaderPieceEntries, index);
		}
		if (MainPieceEntries == null)
		{
			return 0;
		}
		if (MainPieceEntries.Count == index)
		{
			return this.GetPieceKey(MainPieceEntries, index - 1) + 3;
		}
		return this.GetPieceKey(this.MainPieceEntries, index);
	}
	/// <summary>
	/// TextBox reads from the main piece list; every other subdocument reads from the header list.
	/// </summary>
	internal int GetPieceOffset(WelriTec.Core.WordSubdocument subdocument, int index)
	{
		PieceEntry pieceEntry;
		if (subdocument == WelriTec.Core.WordSubdocument.TextBox)
		{
			pieceEntry = this.GetPieceEntry(this.MainPieceEntries, index);
		}
		else
		{
			pieceEntry = this.GetPieceEntry(this.HeaderPieceEntries, index);
		}
		return pieceEntry.GetOffset();
	}
	/// <summary>
	/// Returns null only when the stored list itself is null.
	/// </summary>
	internal ShapeFormat GetFormatEntry(WelriTec.Core.WordSubdocument subdocument, int position)
	{
		SortedItemList<int, ShapeFormat> sortedItemList = this.formatEntries[subdocument];
		if (sortedItemList == null)
		{
			return null;
		}
		return sortedItemList[position];
	}
	/// <summary>
	/// This table is assigned even when the length is zero, so after Load the format accessors
	/// return an empty list rather than null.
	/// </summary>
	private void ReadFormatEntries(WelriTec.Core.WordSubdocument subdocument, int offset, int length)
	{
		SortedItemList<int, ShapeFormat> sortedItemList = new SortedItemList<int, ShapeFormat>();
		this.formatEntries[subdocument] = sortedItemList;
		this.stream.Position = (long)offset;
		if (length == 0)
		{
			return;
		}
		int[] positions = this.ReadPositions(26, length);
		// The last position only closes the final entry's range, so n+1 positions yield n entries.
		for (int i = 0; i < positions.Length - 1; i++)
		{
			ShapeFormat value = new ShapeFormat(this.stream);
			sortedItemList.Add(positions[i], value);
		}
	}
	/// <summary>
	/// Unlike format entries, a zero or negative length leaves no list for the subdocument, so the
	/// accessor stays null.
	/// </summary>
	private void ReadPieceEntries(WelriTec.Core.WordSubdocument subdocument, int offset, int length)
	{
		SortedItemList<int, PieceEntry> sortedItemList = new SortedItemList<int, PieceEntry>();
		if (length <= 0)
		{
			return;
		}
		this.pieceEntries[subdocument] = sortedItemList;
		this.stream.Position = (long)offset;
		int[] positions = this.ReadPositions(PieceEntry.EntrySize, length);
		for (int i = 0; i < positions.Length - 1; i++)
		{
			PieceEntry value = new PieceEntry(this.stream);
			sortedItemList.Add(positions[i], value);
		}
	}
	private void ReadStyleEntries(WelriTec.Core.WordSubdocument subdocument, int offset, int length)
	{
		SortedItemList<int, StyleEntry> sortedItemList = new SortedItemList<int, StyleEntry>();
		if (length <= 0)
		{
			return;
		}
		this.styleEntries[subdocument] = sortedItemList;
		this.stream.Position = (long)offset;
		int[] positions = this.ReadPositions(6, length);
		for (int i = 0; i < positions.Length - 1; i++)
		{
			StyleEntry value = new StyleEntry(this.stream);
			sortedItemList.Add(positions[i], value);
		}
	}
	/// <summary>
	/// Entries are read right after the positions, so the stream has to be left just past the last
	/// position.
	/// </summary>
	private int[] ReadPositions(int entrySize, int length)
	{
		// Lengths under 4 give an empty array; the callers' loops then run for -1 entries, which
		// means none.
		if (length < 4)
		{
			return new int[0];
		}
		// Rejects a length larger than the bytes left after the current position, before any
		// positions are read.
		if ((long)length > this.stream.Length - this.stream.Position)
		{
			throw new InvalidDataException("Table length exceeds the stream size.");
		}
		// The length holds n entries of entrySize plus n+1 four-byte positions. For entrySize 6
		// and length 34, (34-4)/(6+4)+1 = 4 positions, which means 3 entries.
		int num = (length - 4) / (entrySize + 4) + 1;
		int[] array = new int[num];
		for (int i = 0; i < num; i++)
		{
			array[i] = (int)BinaryStreamHelper.ReadUInt32(this.stream);
		}
		return array;
	}
	/// <summary>
	/// Each length is the number of bytes the stream advanced while the table was written.
	/// </summary>
	private void SaveFormatEntries(RecordBlock block, int mainLimit, int headerLimit)
	{
		if (this.MainFormatEntries != null)
		{
			block.MainFormatOffset = (int)this.stream.Position;
			this.WriteFormatEntries(MainFormatEntries, mainLimit);
			block.MainFormatLength = (int)(this.stream.Position - (long)block.MainFormatOffset);
		}
		if (this.HeaderFormatEntries != null)
		{
			block.HeaderFormatOffset = (int)this.stream.Position;
			this.WriteFormatEntries(this.HeaderFormatEntries, headerLimit);
			block.HeaderFormatLength = (int)(this.stream.Position - (long)block.HeaderFormatOffset);
		}
	}
	/// <summary>
	/// The same limit values passed to SaveFormatEntries close the piece tables here.
	/// </summary>
	private void SavePieceEntries(RecordBlock block, int limit, int headerLimit)
	{
		if (this.MainPieceEntries != null)
		{
			block.MainPieceOffset = (int)this.stream.Position;
			this.WritePieceEntries(this.MainPieceEntries, limit);
			block.MainPieceLength = (int)(this.stream.Position - (long)block.MainPieceOffset);
		}
		if (this.HeaderPieceEntries != null)
		{
			block.HeaderPieceOffset = (int)this.stream.Position;
			this.WritePieceEntries(this.HeaderPieceEntries, headerLimit);
			block.HeaderPieceLength = (int)(this.stream.Position - (long)block.HeaderPieceOffset);
		}
	}
	/// <summary>
	/// Uses the stored style limits rather than a caller-supplied value.
	/// </summary>
	private void SaveStyleEntries(RecordBlock block)
	{
		if (this.MainStyleEntries != null)
		{
			block.MainStyleOffset = (int)this.stream.Position;
			this.WriteStyleEntries(this.MainStyleEntries, this.mainStyleLimit);
			block.MainStyleLength = (int)(this.stream.Position - (long)block.MainStyleOffset);
		}
		if (this.HeaderStyleEntries == null)
		{
			return;
		}
		block.HeaderStyleOffset = (int)this.stream.Position;
		this.WriteStyleEntries(this.HeaderStyleEntries, this.headerStyleLimit);
		block.HeaderStyleLength = (int)(this.stream.Position - (long)block.HeaderStyleOffset);
	}
	/// <summary>
	/// Writes every key, then the limit as the closing position, then the entries, mirroring what
	/// ReadPositions and the entry constructors expect.
	/// </summary>
	private void WriteStyleEntries(SortedItemList<int, StyleEntry> entries, int limit)
	{
		using (IEnumerator<int> enumerator = entries.Keys.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				int current = enumerator.Current;
				BinaryStreamHelper.WriteInt32(this.stream, current);
			}
		}
		BinaryStreamHelper.WriteInt32(this.stream, limit);
		using (IEnumerator<StyleEntry> enumerator2 = entries.Values.GetEnumerator())
		{
			while (enumerator2.MoveNext())
			{
				StyleEntry current2 = enumerator2.Current;
				current2.WriteTo(this.stream);
			}
		}
		return;
	}
	/// <summary>
	/// Same layout as the style table: keys, closing limit, then entries written in key order.
	/// </summary>
	private void WritePieceEntries(SortedItemList<int, PieceEntry> entries, int limit)
	{
		using (IEnumerator<int> enumerator = entries.Keys.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				int current = enumerator.Current;
				BinaryStreamHelper.WriteInt32(this.stream, current);
			}
		}
		BinaryStreamHelper.WriteInt32(this.stream, limit);
		using (IEnumerator<PieceEntry> enumerator2 = entries.Values.GetEnumerator())
		{
			while (enumerator2.MoveNext())
			{
				PieceEntry current2 = enumerator2.Current;
				current2.WriteTo(this.stream);
			}
		}
	}
	/// <summary>
	/// Same layout as the other two tables, so ReadFormatEntries can read back what is written
	/// here.
	/// </summary>
	private void WriteFormatEntries(SortedItemList<int, ShapeFormat> entries, int limit)
	{
		using (IEnumerator<int> enumerator = entries.Keys.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				int current = enumerator.Current;
				BinaryStreamHelper.WriteInt32(this.stream, current);
			}
		}
		BinaryStreamHelper.WriteInt32(this.stream, limit);
		using (IEnumerator<ShapeFormat> enumerator2 = entries.Values.GetEnumerator())
		{
			while (enumerator2.MoveNext())
			{
				ShapeFormat current2 = enumerator2.Current;
				current2.WriteTo(this.stream);
			}
		}
	}
	/// <summary>
	/// Returns null for an index outside 0..Count-1 rather than throwing.
	/// </summary>
	private PieceEntry GetPieceEntry(SortedItemList<int, PieceEntry> entries, int index)
	{
		if (index < 0 || index > entries.Count - 1)
		{
			return null;
		}
		return entries.Values[index];
	}
	/// <summary>
	/// Returns -1 for an index outside 0..Count-1, which ComputeOffset then adds 3 to when asked
	/// for one past the end.
	/// </summary>
	private int GetPieceKey(SortedItemList<int, PieceEntry> entries, int index)
	{
		if (index < 0 || index > entries.Count - 1)
		{
			return -1;
		}
		return entries.Keys[index];
	}
}
