/*
 * Flags 1, 2, 4, 8 and 0x40. Bits 0x10 and 0x20 are unnamed, and setting all five gives 79.
 */
#region Using directives

using System;
#endregion

namespace WelriTec
{
	[Flags]
	internal enum OptionFlags433
	{
		Flag64 = 0x40,
		Flag8 = 8,
		Flag4 = 4,
		Flag2 = 2,
		Flag1 = 1
	}
}
