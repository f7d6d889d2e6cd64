/// <summary>
/// Packs boolean properties as bits of one int, each read and written through a getter/setter pair
/// named after its bit value. Every setter goes through SetFlag, which uses CombineFlags to set or
/// clear just that bit and store the new int, so the other bits stay as they were. Flags returns
/// the packed value, and the int constructor can restore it.
/// </summary>
internal class PropertyFlags
{
	/// <summary>
	/// 20516 = 16384 + 4096 + 32 + 4, so a new instance starts with Flag4, Flag32, Flag4096 and
	/// Flag16384 true and all other flags false.
	/// </summary>
	internal const int DefaultFlags = 20516;

	private const int Bit1 = 1;

	private const int Bit2 = 2;

	private const int Bit4 = 4;

	private const int Bit8 = 8;

	private const int Bit32 = 32;

	private const int Bit64 = 64;

	private const int Bit128 = 128;

	private const int Bit256 = 256;

	private const int Bit512 = 512;

	private const int Bit1024 = 1024;

	private const int Bit2048 = 2048;

	private const int Bit4096 = 4096;

	private const int Bit8192 = 8192;

	private const int Bit16384 = 16384;

	private const int Bit32768 = 32768;

	private int flags;

	internal PropertyFlags()
	{
		flags = DefaultFlags;
	}

	/// <summary>
	/// The value is stored unmasked, so bits with no named accessor are kept and come back from
	/// Flags.
	/// </summary>
	internal PropertyFlags(int A_0)
	{
		flags = A_0;
	}

	internal int Flags()
	{
		return flags;
	}

	internal bool Flag1()
	{
		return HasFlag(flags, Bit1);
	}

	internal void Flag1(bool value)
	{
		SetFlag(Bit1, value);
	}

	internal bool Flag2()
	{
		return HasFlag(flags, Bit2);
	}

	internal void Flag2(bool value)
	{
		SetFlag(Bit2, value);
	}

	internal bool Flag4()
	{
		return HasFlag(flags, Bit4);
	}

	internal void Flag4(bool value)
	{
		SetFlag(Bit4, value);
	}

	internal bool Flag8()
	{
		return HasFlag(flags, Bit8);
	}

	internal void Flag8(bool value)
	{
		SetFlag(Bit8, value);
	}

	internal bool Flag32()
	{
		return HasFlag(flags, Bit32);
	}

	internal void Flag32(bool value)
	{
		SetFlag(Bit32, value);
	}

	internal bool Flag64()
	{
		return HasFlag(flags, Bit64);
	}

	internal void Flag64(bool value)
	{
		SetFlag(Bit64, value);
	}

	internal bool Flag128()
	{
		return HasFlag(flags, Bit128);
	}

	internal void Flag128(bool value)
	{
		SetFlag(Bit128, value);
	}

	internal bool Flag256()
	{
		return HasFlag(flags, Bit256);
	}

	internal void Flag256(bool value)
	{
		SetFlag(Bit256, value);
	}

	internal bool Flag512()
	{
		return HasFlag(flags, Bit512);
	}

	internal void Flag512(bool value)
	{
		SetFlag(Bit512, value);
	}

	internal bool Flag1024()
	{
		return HasFlag(flags, Bit1024);
	}

	internal void Flag1024(bool value)
	{
		SetFlag(Bit1024, value);
	}

	internal bool Flag2048()
	{
		return HasFlag(flags, Bit2048);
	}

	internal void Flag2048(bool value)
	{
		SetFlag(Bit2048, value);
	}

	internal bool Flag4096()
	{
		return HasFlag(flags, Bit4096);
	}

	internal void Flag4096(bool value)
	{
		SetFlag(Bit4096, value);
	}

	internal bool Flag8192()
	{
		return HasFlag(flags, Bit8192);
	}

	internal void Flag8192(bool value)
	{
		SetFlag(Bit8192, value);
	}

	internal bool Flag16384()
	{
		return HasFlag(flags, Bit16384);
	}

	internal void Flag16384(bool value)
	{
		SetFlag(Bit16384, value);
	}

	internal bool Flag32768()
	{
		return HasFlag(flags, Bit32768);
	}

	internal void Flag32768(bool value)
	{
		SetFlag(Bit32768, value);
	}

	private bool HasFlag(int A_0, int A_1)
	{
		// True if any bit of the mask is set; with the single-bit masks used here, that means the
		// one bit.
		return (A_0 & A_1) != 0;
	}

	private void SetFlag(int A_0, bool A_1)
	{
		flags = CombineFlags(flags, A_0, A_1);
	}

	/// <summary>
	/// Sets the mask bits when A_2 is true, else clears them, leaving all other bits alone:
	/// CombineFlags(20516, 4, false) gives 20512, and CombineFlags(20516, 1, true) gives 20517.
	/// </summary>
	public static int CombineFlags(int A_0, int A_1, bool A_2)
	{
		if (A_2)
		{
			return A_0 | A_1;
		}
		return A_0 & ~A_1;
	}
}
