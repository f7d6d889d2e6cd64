/*
 * Implicit numbering yields 0 to 3, so Flag3 equals Flag1 | Flag2 rather than a separate bit.
 */
#region Using directives

using System;

#endregion

namespace WelriTec
{
	[Flags]
	internal enum OptionFlags361
	{
		Flag0,
		Flag1,
		Flag2,
		Flag3
	}
}
