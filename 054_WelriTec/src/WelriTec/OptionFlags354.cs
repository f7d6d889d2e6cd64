/*
 * Two flags, 1 and 2, with no zero member, and both set give 3.
 */
#region Using directives

using System;

#endregion

namespace WelriTec
{
	[Flags]
	internal enum OptionFlags354
	{
		Flag1 = 1,
		Flag2 = 2
	}
}
