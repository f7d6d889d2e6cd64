/*
 * Flags type with a single member at bit 1; zero means no flag is set.
 */
using System;

[Flags]
internal enum SingleFlag
{
	Option0 = 1
}
