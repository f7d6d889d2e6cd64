/*
 * Bit flags 1, 4 and 8 plus a zero Flag0. Bit 2 is unnamed, and setting all three gives 13.
 */
#region Using directives

using System;
#endregion

namespace WelriTec
{
	[Flags]
	internal enum OptionFlags344
	{
		Flag0 = 0,
		Flag1 = 1,
		Flag4 = 4,
		Flag8 = 8
	}
}
