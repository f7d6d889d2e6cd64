/*
 * Bit flags 1, 2 and 4 with a zero Flag0, and all three combined make 7.
 */
#region Using directives

using System;
#endregion

namespace WelriTec
{
	[Flags]
	internal enum OptionFlags345
	{
		Flag0 = 0,
		Flag1 = 1,
		Flag2 = 2,
		Flag4 = 4
	}
}
