/*
 * A single flag with value 1, and there is no named zero member.
 */
#region Using directives

using System;
#endregion

namespace WelriTec
{
	[Flags]
	internal enum OptionFlags436
	{
		Flag1 = 1
	}
}
