/*
 * Flag0 means no style, and Flag1 to Flag4 are the bits 1, 2, 4 and 8.
 */
using System;
[Flags]
internal enum StyleFlags
{
	Flag0 = 0,
	Flag1 = 1,
	Flag2 = 2,
	Flag3 = 4,
	Flag4 = 8
}
