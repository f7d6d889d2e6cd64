/*
 * Walks a string one Unicode code point at a time. A high surrogate followed by a low surrogate
 * counts as one value, and any other char, including a lone surrogate, counts as its own value.
 * The object is its own enumerable, so every foreach over one instance shares one position.
 */
using System.Collections;

using System;

using WelriTec;

internal class SurrogateAwareEnumerator : IEnumerable, IEnumerator
{
	private readonly string text;

	private int current;

	private int position;

	object IEnumerator.Current
	{
		get
		{
			int tokenValue = 19;
			// Current throws only before the first MoveNext. After the end it keeps returning the
			// last value.
			if (position == 0)
			{
				throw new InvalidOperationException(BookmarkStart.b("", tokenValue));
			}
			return current;
		}
	}

	public SurrogateAwareEnumerator(string text)
	{
		this.text = text;
		Reset();
	}

	/// <summary>
	/// Returns this without calling Reset, so a second foreach on the same instance continues where
	/// the first stopped.
	/// </summary>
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
		if (SurrogateHelper.IsSurrogatePairAt(text, position))
		{
			current = SurrogateHelper.GetCodePointAt(text, position);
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

	/// <summary>
	/// Counts each surrogate pair as one value, so "a" plus one pair gives 2 while Length is 3.
	/// </summary>
	public static int CountCodePoints(string text)
	{
		int count = 0;
		SurrogateAwareEnumerator enumerator = new SurrogateAwareEnumerator(text);
		while (enumerator.MoveNext())
		{
			count++;
		}
		return count;
	}
}
