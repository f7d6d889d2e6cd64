/*
 * Walks a string one Unicode code point at a time, turning a surrogate pair into a single int and
 * returning any other UTF-16 unit as is. The object is its own enumerator, so foreach and
 * CountCodePoints share one position and current value.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

internal class CodePointEnumerator : IEnumerable, IEnumerator
{
    private readonly string text;

    private int current;

    private int position;

    public CodePointEnumerator(string text)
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
        if (CodePointConverter.IsSurrogatePairAt(text, position))
        {
            current = CodePointConverter.ReadCodePointAt(text, position);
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
            // Reading before the first MoveNext throws, and so does reading after Reset, because
            // position is back at 0.
            if (position == 0)
            {
                throw new InvalidOperationException(PdfNamedAction.DecryptString("", 2));
            }
            return current;
        }
    }

    public static int CountCodePoints(string text)
    {
        int count = 0;
        CodePointEnumerator enumerator = new CodePointEnumerator(text);
        while (enumerator.MoveNext())
        {
            count++;
        }
        return count;
    }
}
