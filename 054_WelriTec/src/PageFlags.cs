/*
 * Four single-bit values from 1 to 8, which combine into masks up to 15.
 */
using System;

[Flags]
internal enum PageFlags
{
	Flag0 = 8,
	Flag1 = 4,
	Flag2 = 2,
	Flag3 = 1
}
