/*
 * Flag0 is zero, meaning no bits set, and Flag1 to Flag4 are the single bits 1 to 8.
 */
using System;

[Flags]
internal enum SectionFlags
{
	Flag0 = 0,
	Flag1 = 1,
	Flag2 = 2,
	Flag3 = 4,
	Flag4 = 8
}
