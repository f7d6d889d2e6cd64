/*
 * A List<char> with indexer-style GetItem/SetItem accessors and an array copy; SetItem passes the
 * char through Convert.ToChar before storing it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal class CharList : List<char>
{
	internal CharList()
	{
	}

	internal CharList(int capacity)
		: base(capacity)
	{
	}

	[SpecialName]
	internal char GetItem(int index)
	{
		return base[index];
	}

	[SpecialName]
	internal void SetItem(int index, char value)
	{
		// An index outside 0..Count-1 throws from the base List indexer.
		base[index] = ToChar(value);
	}

	internal char[] AsCharArray()
	{
		return ToArray();
	}

	private char ToChar(object value)
	{
		return Convert.ToChar(value);
	}
}
