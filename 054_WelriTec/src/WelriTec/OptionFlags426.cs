/*
 * Flag0 is implicitly 0, and Flag3 = 3 combines Flag1 and Flag2 instead of taking its own bit.
 */
#region Using directives

using System;
#endregion

namespace WelriTec
{
	[Flags]
	internal enum OptionFlags426
	{
		Flag0,
		Flag1 = 1,
		Flag2 = 2,
		Flag3 = 3,
		Flag4 = 4,
		Flag8 = 8
	}
}
