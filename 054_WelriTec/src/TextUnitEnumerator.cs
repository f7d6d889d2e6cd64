/*
 * Walks a string one Unicode code point at a time, taking a surrogate pair as one unit; CountUnits
 * counts code points this way.
 */
using WelriTec;

using System;
using System.Collections;

internal class TextUnitEnumerator : IEnumerable, IEnumerator
{
	private readonly string text;

	private int current;

	private int position;

	/// <summary>
	/// position is 0 only before the first MoveNext or after Reset, so Current throws there.
	/// </summary>
	object IEnumerator.Current => position != 0 ? current : throw new InvalidOperationException(BookmarkStart.b("࢟ࢺࢿ࢘ࡖࡰࡳࢴࢺ࢝ࡠࢺࡺࢥࢷ࡫࣌࢟ࢫࢥࢼࢹࢪࡣࡿࢰࢥࢦࢼࠬࡕࡰ࡫ࡼࡍࡉ࡙ऌউह", 8));

	public TextUnitEnumerator(string A_0)
	{
		text = A_0;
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
		// For "a😀", Length is 3 but MoveNext succeeds twice, so CountUnits returns 2.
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

	public static int CountUnits(string A_0)
	{
		int count = 0;
		TextUnitEnumerator enumerator = new TextUnitEnumerator(A_0);
		while (enumerator.MoveNext())
		{
			count++;
		}
		return count;
	}
}
