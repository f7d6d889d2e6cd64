/*
 * Holds an id and a BlockEntry link, read from bytes or given directly, and Position returns the
 * id. In Unicode mode the id and the two link fields are 8 bytes each at offsets 0, 8 and 16;
 * otherwise they are 4 bytes each at 0, 4 and 8.
 */
using System;

class RootRecord : EntryBase3
{

	public RootRecord (byte[] data, EncryptionMode mode)
	{
		if (mode == EncryptionMode.Unicode) {
			id = BitConverter.ToUInt64 (data, 0);
			link = new BlockEntry (BitConverter.ToUInt64 (data, 8), BitConverter.ToInt64 (data, 16), mode);
		} else {
			id = BitConverter.ToUInt32 (data, 0);
			link = new BlockEntry (BitConverter.ToUInt32 (data, 4), BitConverter.ToUInt32 (data, 8), mode);
		}
	}

	public RootRecord (ulong id, BlockEntry link)
	{
		this.id = id;
		this.link = link;
	}

	public BlockEntry Link
	{
		get {
			return link;
		}
		set {
			link = value;
		}
	}

	public ulong Id
	{
		get {
			return id;
		}
		set {
			id = value;
		}
	}

	public RecordKind Kind
	{
		get {
			return RecordKind.Leaf;
		}
	}

	public ulong Position
	{
		get {
			return id;
		}
	}

	private ulong id;

	private BlockEntry link;
}
