/*
 * Sixteen single-bit flags cover the low 16 bits. OR-ing every one gives 0xFFFF, or 65535, and no
 * member is zero.
 */
#region Using directives

using System;
#endregion

namespace WelriTec
{
	[Flags]
	internal enum OptionFlags431
	{
		Flag32768 = 0x8000,
		Flag16384 = 0x4000,
		Flag8192 = 0x2000,
		Flag4096 = 0x1000,
		Flag2048 = 0x800,
		Flag1024 = 0x400,
		Flag512 = 0x200,
		Flag256 = 0x100,
		Flag128 = 0x80,
		Flag64 = 0x40,
		Flag32 = 32,
		Flag16 = 16,
		Flag8 = 8,
		Flag4 = 4,
		Flag2 = 2,
		Flag1 = 1
	}
}
