/*
 * Flag16383, 0x3FFF, covers the low fourteen bits and is disjoint from 0x4000 and 0x8000, so all
 * three combine to 0xFFFF.
 */
#region Using directives

using System;
#endregion

namespace WelriTec
{
	[Flags]
	internal enum OptionFlags437
	{
		Flag32768 = 0x8000,
		Flag16384 = 0x4000,
		Flag16383 = 0x3FFF
	}
}
