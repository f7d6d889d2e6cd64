/*
 * Builds a deduplicated string table, counting every use and tracking block sizes, then writes it
 * to a stream. Intern looks the text up in a sorted lookup list and either bumps the stored Length
 * counter of a repeat or appends a new entry whose byte cost is added to the current block. Save
 * closes the last block, writes a record header carrying 252 and the first block's size, then a
 * count header, then each entry in order.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;

internal partial class StringTable
{
	private SortedEntryList entries;

	private SortedEntryList lookup;

	private int blockSize;

	private int revision;

	private int totalCount;

	private int uniqueCount;

	private ArrayList blocks = new ArrayList();

	private int currentBlockSize = 8;

	private int totalSize = 8;

	public StringTable()
	{
		entries = new SortedEntryList(this);
		lookup = new SortedEntryList(this);
	}

	public int Intern(string text)
	{
		int index = 0;
		if (lookup.TryFind(text, ref index))
		{
			ItemSettings existing = entries.chg(index);
			existing.Length = existing.Length + 1;
			totalCount++;
			return index;
		}
		ItemSettings item = new ItemSettings();
		item.Label = text;
		item.Length = 1;
		item.Index = entries.Count;
		lookup.Insert(index, item);
		index = entries.Add(item);
		// Each new string costs two bytes per character plus three, so "abc" costs 9. When that
		// would push the current block past 8224 bytes, the block's size is recorded and a new
		// block starts from zero.
		int size = text.Length * 2 + 3;
		if (currentBlockSize + size > 8224)
		{
			blocks.Add((ushort)currentBlockSize);
			currentBlockSize = 0;
		}
		while (size > 8224)
		{
			blocks.Add((ushort)8224);
			size++;
			size -= 8224;
			totalSize += 8224;
		}
		totalSize += size;
		currentBlockSize += size;
		totalCount++;
		uniqueCount++;
		return index;
	}

	public void Save(Stream stream)
	{
		// The block still being filled is recorded here, so Records is only complete after Save.
		blocks.Add((ushort)currentBlockSize);
		byte[] array = null;
		RecordHeader header = new RecordHeader();
		header.aub = 252;
		header.auc = (ushort)blocks[0];
		array = RecordHeader.aud(header);
		stream.Write(array, 0, array.Length);
		Header info = default(Header);
		info.stringCount = totalCount;
		info.byteCount = uniqueCount;
		array = Header.aky(info);
		stream.Write(array, 0, array.Length);
		blockSize = 8;
		revision = 1;
		for (int i = 0; i < entries.Count; i++)
		{
			entries.WriteEntry(i, stream);
		}
	}

	public ArrayList Records
	{
		get
		{
			return blocks;
		}
	}

	public int Revision
	{
		get
		{
			return revision;
		}
		set
		{
			revision = value;
		}
	}

	public int BlockSize
	{
		get
		{
			return blockSize;
		}
		set
		{
			blockSize = value;
		}
	}

	private partial struct Header
	{
		public int stringCount;

		public int byteCount;

		[DllImport("kernel32", EntryPoint = "CopyMemory")]
		private static extern void CopyMemory(IntPtr destination, IntPtr source, int length);

		public static unsafe int SizeInBytes
		{
			get
			{
				return sizeof(Header);
			}
		}
	}
}
