/*
 * Four single-bit flags listed high to low with no zero member, and all set give 15.
 */
#region Using directives

using System;
#endregion

namespace WelriTec;

[Flags]
internal enum OptionFlags428
{
	Flag8 = 8,
	Flag4 = 4,
	Flag2 = 2,
	Flag1 = 1
}
