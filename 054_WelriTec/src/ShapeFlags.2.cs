/// <summary>
/// Reads and writes single bits of the 32-bit flag value held by one FlaggedRecord, found in a
/// RecordIndex under a fixed key. Each getter returns false and each setter does nothing when the
/// key is absent, so callers need not check first. Setters read the current value, clear one bit,
/// OR in the new one and store the result, leaving every other bit intact. Sixteen bits are
/// exposed: 0 to 6, 9, 16 to 22 and 25; bits 5, 6, 21 and 22 are also handled together as one
/// combined flag.
/// </summary>
internal class ShapeFlags
{
	internal const uint FlagCount = 46;
	/// <summary>
	/// Key of the flag record in container, fixed at construction.
	/// </summary>
	private int location;
	/// <summary>
	/// Searched on every call, so a record added or removed later is seen by the next getter or
	/// setter.
	/// </summary>
	private RecordIndex container;

	/// <summary>
	/// Only checks that the key exists, not the entry's type; every getter and setter expects that
	/// entry to be a FlaggedRecord.
	/// </summary>
	internal bool HasProperty()
	{
		return container.ContainsKey(location);
	}

	/// <summary>
	/// True only when bits 21, 5, 22 and 6 are all set; a missing record gives false, since the
	/// first getter already returns false.
	/// </summary>
	internal bool HasValidFlags()
	{
		return IsBit21Set() && IsBit5Set() && IsBit22Set() && IsBit6Set();
	}

	/// <summary>
	/// Writes the same value into bits 6, 22, 5 and 21, one read-modify-write each, so
	/// HasValidFlags afterwards returns value whenever the record exists.
	/// </summary>
	internal void SetCombinedFlags(bool value)
	{
		SetBit6(value);
		SetBit22(value);
		SetBit5(value);
		SetBit21(value);
	}

	internal bool IsBit25Set()
	{
		if (!HasProperty())
		{
			return false;
		}

		// Masks bit 25 and shifts it down to 0 or 1: for 0x02000040, 0x02000040 & 0x02000000 is
		// 0x02000000, and shifting right by 25 gives 1, so the result is true.
		return ((((container[location] as FlaggedRecord).FlagValue() & 0x02000000) >> 25) != 0);
	}

	/// <summary>
	/// 0xFDFFFFFF is the mask with only bit 25 clear: SetBit25(false) on 0x02000040 gives
	/// 0x00000040, and SetBit25(true) on 0x40 gives 0x02000040. The shift is done on an int and
	/// cast to uint before storing.
	/// </summary>
	internal void SetBit25(bool value)
	{
		if (!HasProperty())
		{
			return;
		}

		(container[location] as FlaggedRecord).FlagValue((uint)(((container[location] as FlaggedRecord).FlagValue() & 0xFDFFFFFF) | ((value == false ? 0 : 1) << 25)));
	}

	internal bool IsBit22Set()
	{
		if (!HasProperty())
		{
			return false;
		}

		return ((((container[location] as FlaggedRecord).FlagValue() & 0x00400000) >> 22) != 0);
	}

	/// <summary>
	/// Same read-modify-write as SetBit25 with mask 0xFFBFFFFF; nothing is created when the record
	/// is missing, so the call has no effect then.
	/// </summary>
	internal void SetBit22(bool value)
	{
		if (!HasProperty())
		{
			return;
		}

		(container[location] as FlaggedRecord).FlagValue((uint)(((container[location] as FlaggedRecord).FlagValue() & 0xFFBFFFFF) | ((value == false ? 0 : 1) << 22)));
	}

	internal bool IsBit21Set()
	{
		if (!HasProperty())
		{
			return (false);
		}

		return ((((container[location] as FlaggedRecord).FlagValue() & 0x00200000) >> 21) != 0);
	}

	internal void SetBit21(bool value)
	{
		if (!HasProperty())
		{
			return;
		}

		(container[location] as FlaggedRecord).FlagValue((uint)(((container[location] as FlaggedRecord).FlagValue() & 0xFFDFFFFF) | ((value == false ? 0 : 1) << 21)));
	}

	internal bool IsBit20Set()
	{
		if (!HasProperty())
		{
			return false;
		}

		return ((((container[location] as FlaggedRecord).FlagValue() & 0x00100000) >> 20) != 0);
	}

	internal void SetBit20(bool value)
	{
		if (!HasProperty())
		{
			return;
		}

		(container[location] as FlaggedRecord).FlagValue((uint)(((container[location] as FlaggedRecord).FlagValue() & 0xFFEFFFFF) | ((value == false ? 0 : 1) << 20)));
	}

	internal bool IsBit19Set()
	{
		if (!HasProperty())
		{
			return (false);
		}

		return ((((container[location] as FlaggedRecord).FlagValue() & 0x00080000) >> 19) != 0);
	}

	internal void SetBit19(bool value)
	{
		if (!HasProperty())
		{
			return;
		}

		(container[location] as FlaggedRecord).FlagValue((uint)(((container[location] as FlaggedRecord).FlagValue() & 0xFFF7FFFF) | ((value == false ? 0 : 1) << 19)));
	}

	internal bool IsBit18Set()
	{
		if (!HasProperty())
		{
			return (false);
		}

		return ((((container[location] as FlaggedRecord).FlagValue() & 0x00040000) >> 18) != 0);
	}

	internal void SetBit18(bool value)
	{
		if (!HasProperty())
		{
			return;
		}

		(container[location] as FlaggedRecord).FlagValue((uint)(((container[location] as FlaggedRecord).FlagValue() & 0xFFFBFFFF) | ((value == false ? 0 : 1) << 18)));
	}

	internal bool IsBit17Set()
	{
		if (!HasProperty())
		{
			return (false);
		}

		return ((((container[location] as FlaggedRecord).FlagValue() & 0x00020000) >> 17) != 0);
	}

	internal void SetBit17(bool value)
	{
		if (!HasProperty())
		{
			return;
		}

		(container[location] as FlaggedRecord).FlagValue((uint)(((container[location] as FlaggedRecord).FlagValue() & 0xFFFDFFFF) | ((value == false ? 0 : 1) << 17)));
	}

	internal bool IsBit16Set()
	{
		if (!HasProperty())
		{
			return (false);
		}

		return ((((container[location] as FlaggedRecord).FlagValue() & 0x00010000) >> 16) != 0);
	}

	internal void SetBit16(bool value)
	{
		if (!HasProperty())
		{
			return;
		}

		(container[location] as FlaggedRecord).FlagValue((uint)(((container[location] as FlaggedRecord).FlagValue() & 0xFFFEFFFF) | ((value == false ? 0 : 1) << 16)));
	}

	/// <summary>
	/// Bit 9 is the only bit this class exposes between bits 6 and 16; its mask 0x00000200 is 1
	/// shifted left by 9.
	/// </summary>
	internal bool IsBit9Set()
	{
		if (!HasProperty())
		{
			return (false);
		}

		return ((((container[location] as FlaggedRecord).FlagValue() & 0x00000200) >> 9) != 0);
	}

	internal void SetBit9(bool value)
	{
		if (!HasProperty())
		{
			return;
		}

		(container[location] as FlaggedRecord).FlagValue((uint)(((container[location] as FlaggedRecord).FlagValue() & 0xFFFFFDFF) | ((value == false ? 0 : 1) << 9)));
	}

	internal bool IsBit6Set()
	{
		if (!HasProperty())
		{
			return (false);
		}

		return ((((container[location] as FlaggedRecord).FlagValue() & 0x00000040) >> 6) != 0);
	}

	internal void SetBit6(bool value)
	{
		if (!HasProperty())
		{
			return;
		}

		(container[location] as FlaggedRecord).FlagValue((uint)(((container[location] as FlaggedRecord).FlagValue() & 0xFFFFFFBF) | ((value == false ? 0 : 1) << 6)));
	}

	internal bool IsBit5Set()
	{
		if (!HasProperty())
		{
			return false;
		}

		return ((((container[location] as FlaggedRecord).FlagValue() & 0x00000020) >> 5) != 0);
	}

	internal void SetBit5(bool value)
	{
		if (!HasProperty())
		{
			return;
		}

		(container[location] as FlaggedRecord).FlagValue((uint)(((container[location] as FlaggedRecord).FlagValue() & 0xFFFFFFDF) | ((value == false ? 0 : 1) << 5)));
	}

	internal bool IsBit4Set()
	{
		if (!HasProperty())
		{
			return (false);
		}

		return ((((container[location] as FlaggedRecord).FlagValue() & 0x00000010) >> 4) != 0);
	}

	internal void SetBit4(bool value)
	{
		if (!HasProperty())
		{
			return;
		}

		(container[location] as FlaggedRecord).FlagValue((uint)(((container[location] as FlaggedRecord).FlagValue() & 0xFFFFFFEF) | ((value == false ? 0 : 1) << 4)));
	}

	internal bool IsBit3Set()
	{
		if (!HasProperty())
		{
			return false;
		}

		return ((((container[location] as FlaggedRecord).FlagValue() & 0x00000008) >> 3) != 0);
	}

	internal void SetBit3(bool value)
	{
		if (!HasProperty())
		{
			return;
		}

		(container[location] as FlaggedRecord).FlagValue((uint)(((container[location] as FlaggedRecord).FlagValue() & 0xFFFFFFF7) | ((value == false ? 0 : 1) << 3)));
	}

	internal bool IsBit2Set()
	{
		if (!HasProperty())
		{
			return (false);
		}

		return ((((container[location] as FlaggedRecord).FlagValue() & 0x00000004) >> 2) != 0);
	}

	internal void SetBit2(bool value)
	{
		if (!HasProperty())
		{
			return;
		}

		(container[location] as FlaggedRecord).FlagValue((uint)(((container[location] as FlaggedRecord).FlagValue() & 0xFFFFFFFB) | ((value == false ? 0 : 1) << 2)));
	}

	internal bool IsBit1Set()
	{
		if (!HasProperty())
		{
			return false;
		}

		return ((((container[location] as FlaggedRecord).FlagValue() & 0x00000002) >> 1) != 0);
	}

	internal void SetBit1(bool value)
	{
		if (!HasProperty())
		{
			return;
		}

		(container[location] as FlaggedRecord).FlagValue((uint)(((container[location] as FlaggedRecord).FlagValue() & 0xFFFFFFFD) | ((value == false ? 0 : 1) << 1)));
	}

	internal bool IsBit0Set()
	{
		if (!HasProperty())
		{
			return (false);
		}

		// Shifting by zero leaves the masked value as it is, so this tests the lowest bit
		// directly: 0x41 gives true, 0x40 gives false.
		return ((((container[location] as FlaggedRecord).FlagValue() & 0x00000001) >> 0) != 0);
	}

	/// <summary>
	/// Clears the lowest bit with 0xFFFFFFFE before ORing in the new value; setting true on 0x40
	/// gives 0x41.
	/// </summary>
	internal void SetBit0(bool value)
	{
		if (!HasProperty())
		{
			return;
		}

		(container[location] as FlaggedRecord).FlagValue((uint)(((container[location] as FlaggedRecord).FlagValue() & 0xFFFFFFFE) | ((value == false ? 0 : 1) << 0)));
	}

	/// <summary>
	/// Stores the index and key only; no lookup happens until a getter or setter runs.
	/// </summary>
	internal ShapeFlags(RecordIndex container, int location)
	{
		this.container = container;
		this.location = location;
	}
}
