/// <summary>
/// Keeps flag numbers 17 to 47 as bits 0 to 30 of one uint, and every flag above 47 shares bit 31,
/// so each operation is a single mask test or update.
/// </summary>
internal struct BitFlags
{
	private const uint HighBit = 2147483648u;

	private const ushort FirstFlag = 17;

	private const ushort LastFlag = 47;

	internal uint Bits;

	internal static readonly BitFlags AllBits = new BitFlags(uint.MaxValue);

	internal BitFlags(uint bits)
	{
		Bits = bits;
	}

	internal static bool IsOutOfRange(ushort flag)
	{
		return flag > 47;
	}

	internal void UnionWith(BitFlags other)
	{
		Bits |= other.Bits;
	}

	internal bool IsEmpty()
	{
		return 0u == Bits;
	}

	internal bool HasFlag(ushort flag)
	{
		// Flag 20 gives the mask 1 << 3 = 8, while every flag above 47 tests bit 31.
		return 0 != (long)((ulong)Bits & (ulong)((uint)((flag <= 47) ? (1 << (flag - 17)) : int.MinValue)));
	}

	internal bool LacksFlag(ushort flag)
	{
		return 0 == (long)((ulong)Bits & (ulong)((uint)((flag <= 47) ? (1 << (flag - 17)) : int.MinValue)));
	}

	internal void SetFlag(ushort flag)
	{
		Bits |= (uint)((flag <= 47) ? (1 << (flag - 17)) : int.MinValue);
	}

	internal void ClearFlag(ushort flag)
	{
		Bits &= (uint)((flag <= 47) ? (~(1 << (flag - 17))) : int.MaxValue);
	}

	internal bool IsSubsetOf(BitFlags other)
	{
		// When bit 31 is set, the exact flags above 47 are unknown, so this returns false.
		if ((Bits & 0x80000000u) != 0)
		{
			return false;
		}
		return 0u == (Bits & ~other.Bits);
	}

	internal void Reset()
	{
		Bits = 0u;
	}
}
