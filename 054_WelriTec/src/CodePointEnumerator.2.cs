/*
 * Yields a string's code points one at a time, combining each surrogate pair SurrogateHelper finds
 * at the current index into one value. The object is its own enumerator, so GetEnumerator hands
 * out this shared position.
 */
using System;

internal class CodePointEnumerator : System.Collections.IEnumerable, System.Collections.IEnumerator
{
	readonly string text;

	int currentElement;  // Current code point
	int currentIndex;    // Current character index

	public CodePointEnumerator(string text)
	{
		this.text = text;
		Reset();
	}

	public System.Collections.IEnumerator GetEnumerator()
	{
		return this;
	}

	public bool MoveNext()
	{
		if (currentIndex >= text.Length) {
			return false;
		}

		// A pair consumes two chars, so "a" followed by one pair yields two values as the index
		// goes 0, 1, 3.
		if (SurrogateHelper.IsSurrogatePairAt(text, currentIndex)) {
			currentElement = SurrogateHelper.GetCodePointAt(text, currentIndex);
			currentIndex += 2;
			return true;
		}

		currentElement = text[currentIndex];
		currentIndex += 1;
		return true;
	}

	public void Reset()
	{
		currentIndex = 0;
	}

	object System.Collections.IEnumerator.Current {
		get {
			// An index of zero means no value has been yielded since construction or Reset.
			if (currentIndex == 0) {
				throw new InvalidOperationException();
			}
			return currentElement;
		}
	}

	public static int CountCodePoints(string text)
	{
		int count = 0;
		CodePointEnumerator foo = new CodePointEnumerator(text);

		foreach (object o in foo)
		{
			count++;
		}

		return count;
	}
}
