using System;

/// <summary>
///  A set of flag codes.
/// </summary>
/// <remarks>
///   Internally, this is just a four-byte integer type
/// which uses bitmasks to select which bits are present.
///   If it is zero, no flags are selected. If it
/// is 4,294,967,295 all flags are selected. Internally,
/// codes are counted from 17 and up.
/// </remarks>
internal struct FlagSet
{
	// Private bitmask for the internal bit
	private const uint InternalBit           = 0x80000000;

	// Private value for first / lowest code
	private const ushort iFirstCode        =  17;

	// Private value for last / highest code
	private const ushort iLastCode         =  47;

	// Bitmask of present flags (well, codepoints)
	internal uint Bits;

	// A set with all flags !
	internal static readonly FlagSet All = new FlagSet(0xffffffff);

	// Create instance with raw data
	internal FlagSet(uint bits)
	{
		Bits = bits;
	}

	// 'Is code beyond the highest code?'
	internal static bool IsOutOfRange(ushort ccode)
	{
		return (ccode > iLastCode);
	}

	// Add one FlagSet to this.
	internal void UnionWith(FlagSet other)
	{
		Bits |= other.Bits;
	}

	// Does it contain any flags ?
	internal bool IsEmpty
	{
		get { return 0 == Bits; }
	}

	// Is the bit of this code present ?
	internal bool IsNotSet(ushort ccode)
	{
		return (Bits & GetMask(ccode)) != 0;
	}

	// Is the bit of this code absent ?
	internal bool IsSet(ushort ccode)
	{
		return (Bits & GetMask(ccode)) == 0;
	}

	// Add the flag with this code
	internal void SetBit(ushort ccode)
	{
		Bits |= (uint)GetMask(ccode);
	}

	// Remove the flag with this code
	internal void ClearBit(ushort ccode)
	{
		Bits &= (uint)~GetMask(ccode);
	}

	// Is this set in another one
	// i.e. Is there no flag present in this set that isn't present in the other ?
	// this = x1110, test  01110 -> true
	// this = x1110, test  11110 -> false
	internal bool IsSubsetOf(FlagSet pset)
	{
		// A set holding the internal bit is never a subset, even of a set that also holds it. This
		// includes All.
		if ((Bits & InternalBit) == 0 &&	// Internal bit not set ?
			(Bits & ~pset.Bits) == 0)
		{ //      (options & ~(test)) == NULL
			return true;
		}
		return false;
	}

	// Clear the set - make it empty (no flags !)
	internal void Reset()
	{
		Bits = 0;
	}

	// Get set bit
	private static int GetMask(ushort ccode)
	{
		// Code 17 maps to bit 0 and code 47 to bit 30, so the mask is 1 << (47 - 17) = 0x40000000.
		// Every code above 47 shares the internal bit 31.
		if (ccode <= iLastCode)
			return (1) << (ccode - iFirstCode);
		return unchecked((int)0x80000000);
	}
}

/// <summary>
///  Vector of operands, optimized for quick access
/// </summary>
/// <remarks>
///  List structure only, not removal.
/// </remarks>
internal struct ElementList
{
	internal NodeTable Sink;
	internal Operand[] Items;
	internal int UsedCount;

	internal ElementList(NodeTable vector)
	{
		Sink = vector;
		Items = null;
		UsedCount = 0;
	}

	/// <summary>
	/// Number of elements
	/// </summary>
	internal int Count
	{
		get { return UsedCount; }
	}

	/// <summary>
	/// Single element access
	/// </summary>
	internal Operand this[int index]
	{
		get { return Items[index]; }
	}

	/// <summary>
	/// Append something 
	/// </summary>
	internal void Add(Operand eventparam)
	{
		if (Items == null)
		{
		    // The first capacity is 4. After that it doubles on each overflow, giving 4, 8, 16 and
		    // so on.
		    Items = new Operand[4];
		}	else if (UsedCount == Items.Length)
		{
			Operand[] NewData = new Operand[UsedCount * 2];
			System.Array.Copy(Items, 0, NewData, 0, UsedCount);
			Items = NewData;
		}
		// UsedCount also serves as the insertion index. It stays at or below Items.Length.
		Items[UsedCount++] = eventparam;
	}

	/// <summary>
	/// Copy vector to an array
	/// If empty, a null array will be returned.
	/// </summary>
	internal Operand[] ToArray()
	{
		// An empty list gives null rather than a zero-length array, so callers must check for
		// null.
		if (UsedCount == 0)
		    return null;
		// Wrap an array...
		Operand[] arrayEventParams = new Operand[UsedCount];
		System.Array.Copy(Items, 0, arrayEventParams, 0, UsedCount);
		// Only the count is reset. Items is kept and reused by later Add calls.
		UsedCount = 0; // reset !
		return arrayEventParams;
	}

	/// <summary>
	/// Hand the flagged elements back to the sink.
	/// Then clear ourself.
	/// </summary>
	internal void Flush()
	{
		for (int i = 0; i < UsedCount; i++)
		{
		    // Only items whose ncs() is true go to Sink. The others are dropped without being
		    // handed back.
		    if (Items[i].ncs())
				Sink.Release(Items[i]);
		}
	    // Every item is dropped after the loop, whether or not it was handed to Sink.
	    UsedCount = 0;
    }
}
