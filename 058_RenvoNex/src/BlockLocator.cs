/*
 * Describes one stored block: a handle carrying an id and a second value, a length and mutable
 * flags. These are either parsed from raw bytes or passed in directly, and Timestamp and Position
 * both map onto the handle's id.
 */
using System;

internal class BlockLocator : IEndpointProvider
{
	private readonly BlockHandle handle;

	private readonly ushort length;

	private ushort flags;

	public BlockLocator(byte[] data, VisibilityLevel level)
	{
		// The Unicode layout reads 20 bytes: an 8-byte id, an 8-byte value, then the length at 16
		// and the flags at 18. Any other level reads 12 bytes, with 4-byte fields and the length
		// at 8 and the flags at 10.
		if (level == VisibilityLevel.Unicode)
		{
			this.handle = new BlockHandle(BitConverter.ToUInt64(data, 0), BitConverter.ToInt64(data, 8), level);
			this.length = BitConverter.ToUInt16(data, 16);
			this.flags = BitConverter.ToUInt16(data, 18);
			return;
		}
		this.handle = new BlockHandle((ulong)BitConverter.ToUInt32(data, 0), (long)BitConverter.ToInt32(data, 4), level);
		this.length = BitConverter.ToUInt16(data, 8);
		this.flags = BitConverter.ToUInt16(data, 10);
	}

	public BlockLocator(BlockHandle handle, ushort length, ushort flags)
	{
		this.handle = handle;
		this.length = length;
		this.flags = flags;
	}

	public ushort Flags
	{
		get
		{
			return this.flags;
		}
		set
		{
			this.flags = value;
		}
	}

	public ushort Length
	{
		get
		{
			return this.length;
		}
	}

	public BlockHandle Address
	{
		get
		{
			return this.handle;
		}
	}

	public LayoutMode Kind
	{
		get
		{
			return LayoutMode.BlockEntry;
		}
	}

	public ulong Timestamp
	{
		get
		{
			return this.handle.Id().Value;
		}
		// Same value as the set-only Position below (the block id); DataStore.KeyTree sets it through IEndpointProvider.
		set
		{
			Position = value;
		}
	}

	public ulong Position
	{
		set
		{
			this.handle.Id(new AddressPair(value, VisibilityLevel.Unicode));
		}
	}
}
