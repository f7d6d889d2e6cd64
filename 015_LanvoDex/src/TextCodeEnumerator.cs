/*
 * Enumerates a string's Unicode code points, combining each surrogate pair into one value. The
 * class is its own enumerable, so GetEnumerator returns this instance with its current position.
 * CountCodes counts code points by running MoveNext to the end.
 */
using System;
using System.Collections;

internal class TextCodeEnumerator : IEnumerable, IEnumerator
{
	private readonly string text;
	private int current;
	private int position;

	public TextCodeEnumerator(string text)
	{
		this.text = text;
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

		if (CodePoints.IsSurrogatePairAt(text, position))
		{
			current = CodePoints.CodePointAt(text, position);
			// A pair takes two chars but yields one code. For example, "a" followed by an astral
			// character counts as 2.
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
			// Throws before the first MoveNext and again after Reset.
			if (position == 0)
			{
				throw new InvalidOperationException("");
			}
			return current;
		}
	}

	public static int CountCodes(string text)
	{
		int count = 0;
		TextCodeEnumerator enumerator = new TextCodeEnumerator(text);
		while (enumerator.MoveNext())
		{
			count++;
		}
		return count;
	}
}
