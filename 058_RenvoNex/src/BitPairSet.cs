/// <summary>
/// Packs sixteen slots, numbered 1 to 16, into one uint with two bits per slot at shift (n-1)*2.
/// The upper bit marks that the slot holds a value and the lower bit is that boolean. GetSlotValue
/// and SetSlotValue convert these pairs to and from OperandValue, and the set operations mostly act
/// on the upper bits through the 0xAAAAAAAA mask.
/// </summary>
internal struct BitPairSet
{
	internal static readonly BitPairSet None = new BitPairSet(0u);

	/// <summary>
	/// uint.MaxValue/3 is 0x55555555: every lower bit is set but no upper bit, so IsSlotSet is
	/// false for each slot.
	/// </summary>
	internal static readonly BitPairSet All = new BitPairSet(uint.MaxValue/3u);

	internal uint Bits;

	internal BitPairSet(uint bits)
	{
		Bits = bits;
	}

	internal int GetBitsAsInt()
	{
		return (int)Bits;
	}

	internal void SetBits(int bits)
	{
		Bits = (uint)bits;
	}

	internal static bool IsValidSlot(ushort slot)
	{
		if (slot >= 1)
		{
			return slot <= 16;
		}
		return false;
	}

	internal void SetSlot(ushort slot, bool value)
	{
		int num = (ushort)(slot - 1) * 2;
		if (value)
		{
			Bits |= (uint)(3 << num);
			return;
		}
		// False clears the lower bit and sets the upper one, leaving pair 2; true leaves pair 3.
		Bits &= (uint)~(1 << num);
		Bits |= (uint)(2 << num);
	}

	internal void ClearSlot(ushort slot)
	{
		Bits &= (uint)~(3 << (ushort)(slot - 1) * 2);
	}

	internal void Clear()
	{
		Bits = 0u;
	}

	internal bool IsSlotSet(ushort slot)
	{
		return 0L != (2L << (ushort)(slot - 1) * 2 & Bits);
	}

	internal bool Any()
	{
		return Bits != 0;
	}

	internal bool IsSlotValue(ushort slot)
	{
		return 0L != (1L << (ushort)(slot - 1) * 2 & Bits);
	}

	internal OperandValue GetSlotValue(ushort slot)
	{
		int num = (ushort)(slot - 1) * 2;
		if (0 != (Bits & (2 << num)))
		{
			return new OperandValue(0 != (Bits & (1 << num)));
		}
		return OperandValue.ncw;
	}

	internal void SetSlotValue(ushort slot, OperandValue value)
	{
		if (value.ndj())
		{
			this.SetSlot(slot, value.ned());
		}
	}

	internal bool IsSubsetOf(BitPairSet other)
	{
		return 0 == (Bits & 0xAAAAAAAA & ~(other.Bits & 0xAAAAAAAA));
	}

	internal void UnionWith(BitPairSet other)
	{
		Bits = (Bits & ~((other.Bits & 0xAAAAAAAAu) >> 1)) | other.Bits;
	}

	internal void IntersectWith(BitPairSet other)
	{
		Bits = (other.Bits & ~((Bits & 0xAAAAAAAAu) >> 1)) | Bits;
	}

	internal static BitPairSet Intersect(BitPairSet first, BitPairSet second)
	{
		return new BitPairSet((first.Bits & ~((second.Bits & 0xAAAAAAAAu) >> 1)) | second.Bits);
	}
}
