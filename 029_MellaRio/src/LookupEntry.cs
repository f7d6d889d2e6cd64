/*
 * Plain record of four strings, with an Index that starts at -1.
 */
using System;

internal class LookupEntry
{
	internal string Name;

	internal string Value;

	internal string Kind;

	internal string Target;

	internal int Index = -1;
}
