/*
 * Names the low four bits and the bits 0x10000 to 0x80000, and the bits in between have no
 * members.
 */
#region Using directives

using System;
#endregion

namespace WelriTec
{
	[Flags]
	internal enum OptionFlags434
	{
		Flag1 = 1,
		Flag2 = 2,
		Flag4 = 4,
		Flag8 = 8,
		Flag65536 = 0x10000,
		Flag131072 = 0x20000,
		Flag262144 = 0x40000,
		Flag524288 = 0x80000
	}
}
