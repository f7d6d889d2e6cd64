/*
 * A List<char> whose accessors grow the list with '\0' characters when the index is past the end,
 * so reads and writes beyond Count never throw.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal class ResizableCharList : List<char>
{
	internal ResizableCharList()
	{
	}

	internal ResizableCharList(int capacity)
		: base(capacity)
	{
	}

	[SpecialName]
	internal char GetItem(int index)
	{
		if (index >= Count)
		{
			// Example: with Count 2 and index 5, four '\0' characters are appended, making Count
			// 6.
			AddRange(new char[index - Count + 1]);
		}
		return base[index];
	}

	[SpecialName]
	internal void SetItem(int index, char value)
	{
		if (index >= Count)
		{
			// Growth uses the same rule as GetItem before the value is stored.
			AddRange(new char[index - Count + 1]);
		}
		base[index] = ToChar(value);
	}

	internal char[] CopyToArray()
	{
		return ToArray();
	}

	private char ToChar(object value)
	{
		return Convert.ToChar(value);
	}
}
