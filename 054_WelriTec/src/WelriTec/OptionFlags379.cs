/*
 * Single-bit flags 1, 2, 4 and 8 plus Flag0, and setting all four gives 15.
 */
#region Using directives

using System;

#endregion

namespace WelriTec
{
	[Flags]
	internal enum OptionFlags379
	{
		Flag0 = 0,
		Flag1 = 1,
		Flag2 = 2,
		Flag4 = 4,
		Flag8 = 8
	}
}
