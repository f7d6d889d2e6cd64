/*
 * Seven flags, one per bit from 0x1 to 0x40, which combine to 0x7F.
 */
#region Using directives

using System;
#endregion

namespace WelriTec
{
	[Flags]
	internal enum OptionFlags429
	{
		Flag64 = 0x40,
		Flag32 = 0x20,
		Flag16 = 0x10,
		Flag8 = 8,
		Flag4 = 4,
		Flag2 = 2,
		Flag1 = 1
	}
}
