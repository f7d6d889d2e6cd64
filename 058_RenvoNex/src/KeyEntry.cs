using System;

// Written from its callers (DataStore.KeyTree): an entry of an intermediate PST B-tree page (BTENTRY, [MS-PST]
// 2.2.2.7.7.1): the lowest key under the child page and the child page's BREF (block id and file offset); 24 bytes in
// Unicode files (8-byte key, bid, ib), 12 in ANSI files (4 bytes each). FindChild picks the child by Key; the page
// writer writes Key and ChildHandle back.
internal class KeyEntry : IEndpointProvider
{
	private ulong key;
	private BlockHandle childHandle;

	internal KeyEntry(ulong key, BlockHandle childHandle)
	{
		this.key = key;
		this.childHandle = childHandle;
	}

	internal KeyEntry(byte[] data, VisibilityLevel format)
	{
		if (format == VisibilityLevel.Unicode)
		{
			key = BitConverter.ToUInt64(data, 0);
			childHandle = new BlockHandle(BitConverter.ToUInt64(data, 8), BitConverter.ToInt64(data, 16), format);
		}
		else
		{
			key = BitConverter.ToUInt32(data, 0);
			childHandle = new BlockHandle(BitConverter.ToUInt32(data, 4), BitConverter.ToUInt32(data, 8), format);
		}
	}

	public ulong Key
	{
		get { return key; }
	}

	public BlockHandle ChildHandle
	{
		get { return childHandle; }
		set { childHandle = value; }
	}

	public LayoutMode Kind
	{
		get { return LayoutMode.IndexKey; }
	}

	// The key; DataStore.KeyTree moves it up when the lowest entry of a child page goes.
	public ulong Timestamp
	{
		get { return key; }
		set { key = value; }
	}
}
