/*
 * Flag3 is 3, the union of Flag1 and Flag2, so HasFlag(Flag3) needs both bits set.
 */
using System;

namespace WelriTec
{
	[Flags]
	internal enum OptionFlags362
	{
		Flag0 = 0,
		Flag1 = 1,
		Flag2 = 2,
		Flag3 = 3
	}
}
