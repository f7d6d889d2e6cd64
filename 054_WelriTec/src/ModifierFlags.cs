/*
 * Flag0 means none, Flag3 = Flag1 | Flag2 = 48, and Flag7 = Flag5 | Flag6 = 3.
 */
using System;
[Flags]
internal enum ModifierFlags
{
	Flag0 = 0,
	Flag1 = 16,
	Flag2 = 32,
	Flag3 = 48,
	Flag4 = 64,
	Flag5 = 1,
	Flag6 = 2,
	Flag7 = 3
}
