/*
 * Decodes a packed value into an address with its lowest bit cleared and a flag taken from bit 1.
 * Unicode mode uses all 64 bits, and any other mode first truncates the value to its low 32 bits.
 */
using System;

class BlockReference
{
	public BlockReference ()
	{
		rawValue = 0UL;
		address = 0UL;
		hasFlag = false;
	}

	public BlockReference (ulong value, EncryptionMode mode)
	{
		rawValue = value;
		switch (mode) {
		case EncryptionMode.Unicode:
			address = value & 0xfffffffffffffffe;
			hasFlag = Convert.ToBoolean ((value & 0x0000000000000002) >> 1);
			break;

		default:
			uint shortValue = (uint)value;
			address = shortValue & 0xfffffffe;
			hasFlag = Convert.ToBoolean ((shortValue & 0x00000002) >> 1);
			break;
		}
	}

	public ulong Address
	{
		get {
			return address;
		}
	}

	public ulong RawValue
	{
		get {
			return rawValue;
		}
	}

	public bool HasFlag
	{
		get {
			return hasFlag;
		}
	}

	private readonly bool hasFlag;

	private readonly ulong address;

	private readonly ulong rawValue;
}
