/*
 * Two combinable bits, Flag0 is 2 and Flag1 is 1, so together they make 3.
 */
using System;

[Flags]
internal enum AlignmentFlags
{
	Flag0 = 2,
	Flag1 = 1
}
