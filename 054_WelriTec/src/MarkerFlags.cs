/*
 * Single bits 1, 2 and 4, plus Flag3 = Flag0 | Flag1 = 3 and Flag4 = Flag0 | Flag2 = 5; Flag5 is
 * also 3.
 */
using System;
[Flags]
internal enum MarkerFlags
{
	Flag0 = 1,
	Flag1 = 2,
	Flag2 = 4,
	Flag3 = 3,
	Flag4 = 5,
	Flag5 = 3
}
