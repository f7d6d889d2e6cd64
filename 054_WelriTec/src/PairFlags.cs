/*
 * Two single-bit flags, 2 and 1, declared highest first.
 */
using System;

[Flags]
internal enum PairFlags
{
	Option0 = 2,
	Option1 = 1
}
