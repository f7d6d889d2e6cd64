/*
 * Bit flags where Flag0 is the empty set and Flag1 | Flag2 gives 3.
 */
using System;
[Flags]
internal enum ExportFlags
{
	Flag0 = 0,
	Flag1 = 1,
	Flag2 = 2
}
