/*
 * Walks a string as a sequence of int values and serves as its own enumerable and enumerator.
 * Where sprⅱ.ᜀ accepts the position, MoveNext takes sprⅱ.ᜁ's value and advances two chars;
 * otherwise it yields the single char.
 */
using System;
using System.Collections;

internal class CodePointEnumerator : IEnumerable, IEnumerator
{
	private readonly string text;

	private int current;

	private int position;

	public CodePointEnumerator(string value)
	{
		text = value;
		Reset();
	}

	public IEnumerator GetEnumerator()
	{
		return this;
	}

	public bool MoveNext()
	{
		if (position >= text.Length)
		{
			return false;
		}
		if (sprⅱ.ᜀ(text, position))
		{
			current = sprⅱ.ᜁ(text, position);
			position += 2;
			return true;
		}
		current = text[position];
		position++;
		return true;
	}

	public void Reset()
	{
		position = 0;
	}

	object IEnumerator.Current
	{
		get
		{
			// Throws only before the first MoveNext or after Reset; past the end it keeps
			// returning the last value.
			if (position == 0)
			{
				throw new InvalidOperationException();
			}
			return current;
		}
	}

	public static int CountCodePoints(string value)
	{
		int count = 0;
		CodePointEnumerator enumerator = new CodePointEnumerator(value);
		while (enumerator.MoveNext())
		{
			count++;
		}
		return count;
	}
}
