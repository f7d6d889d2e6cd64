/*
 * Keeps page ids and free ids read from or written to a binary stream, while derived classes
 * define the header and body layout through the abstract hooks. Reading stores the header, wraps
 * the stream, runs ReadBody, then appends the pending free-id link collected during reading.
 * Writing sums the header parts into HeaderSize before writing the header and then the body.
 */
using System;
using System.IO;
using System.Collections.Generic;

[CLSCompliant(false)]
internal abstract class PageCacheBase
{
	protected CacheHeader Header;

	protected List<int> PageIds;

	protected List<int> FreeIds;

	protected List<CommentMarkInfo> Entries;

	protected List<short> Flags;

	protected BinaryReader Reader;

	protected BinaryWriter Writer;

	protected int Capacity;

	protected int SlotCount;

	protected int ExtraCount;

	protected int HeaderSize;

	private int nextFreeId = -1;

	internal int MaxPages()
	{
		return Capacity;
	}

	protected abstract void WriteBody();

	protected abstract void ReadBody();

	protected abstract void WriteHeader();

	internal PageCacheBase(Stream A_0, CacheHeader A_1) : this()
	{
		OpenReader(A_0, A_1);
	}

	internal PageCacheBase()
	{
		Initialize();
	}

	internal bool ContainsFreeId(int A_0)
	{
		return FreeIds.Contains(A_0);
	}

	internal bool ContainsId(int A_0)
	{
		return PageIds.Contains(A_0);
	}

	internal virtual void OpenReader(Stream A_0, CacheHeader A_1)
	{
		Header = A_1;
		Reader = new BinaryReader(A_0);
		ReadBody();
		AddNextFreeId();
	}

	internal virtual void OpenWriter(Stream A_0, CacheHeader A_1)
	{
		Header = A_1;
		Writer = new BinaryWriter(A_0);
		// Computed before WriteHeader and WriteBody run, so both hooks see the current total.
		HeaderSize = Header.oog() + Header.ooi() + Header.ook() + Header.ooo() + Header.ooq() + Header.onn() + Header.oot();
		WriteHeader();
		WriteBody();
	}

	internal virtual void AddId(int A_0)
	{
		PageIds.Add(A_0);
	}

	internal virtual int GetId(int A_0)
	{
		// An empty list returns 0 for any index, but a non-empty list still throws on an
		// out-of-range index.
		if (PageIds.Count != 0)
		{
			return PageIds[A_0];
		}
		return 0;
	}

	protected virtual void AddNextFreeId()
	{
		// -1 means no free-id record was handled, so nothing is appended.
		if (nextFreeId != -1)
		{
			AddFreeId(nextFreeId);
		}
	}

	protected void ReadRange(int A_0, int A_1)
	{
		RecordReader.lpe(Reader, A_0, A_1, new IdHandler(OnFreeIdRecord));
	}

	protected void AddFreeId(int A_0)
	{
		FreeIds.Add(A_0);
	}

	protected virtual void Initialize()
	{
		PageIds = new List<int>();
		FreeIds = new List<int>();
		Entries = new List<CommentMarkInfo>();
		Flags = new List<short>();
	}

	protected void ReadIds(int A_0)
	{
		// Capacity is one less than the number of ids read; for example, reading 5 ids makes
		// MaxPages() return 4.
		Capacity = A_0 - 1;
		for (int num = 0; num < A_0; num++)
		{
			AddId(Reader.ReadInt32());
		}
	}

	protected void WriteIds()
	{
		foreach (int current in PageIds)
		{
			Writer.Write(current);
		}
	}

	protected virtual void WriteFreeIds(int A_0)
	{
		if (FreeIds.Count <= 0)
		{
			return;
		}
		foreach (int current in FreeIds)
		{
			Writer.Write(current);
		}
		// The trailing value is written only when at least one free id exists.
		Writer.Write(A_0);
	}

	protected virtual void OnFreeIdRecord(BinaryReader A_0, int A_1, int A_2)
	{
		AddFreeId(A_1);
		// Each record overwrites this field, so only the last record's value is appended by
		// AddNextFreeId.
		nextFreeId = A_2;
	}
}
