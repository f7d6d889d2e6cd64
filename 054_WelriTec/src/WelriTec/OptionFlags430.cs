/*
 * Six single-bit flags from 1 to 0x20, and all combined give 63.
 */
#region Using directives

using System;
#endregion

namespace WelriTec
{
	[Flags]
	internal enum OptionFlags430
	{
		Flag32 = 0x20,
		Flag16 = 0x10,
		Flag8 = 8,
		Flag4 = 4,
		Flag2 = 2,
		Flag1 = 1
	}
}
