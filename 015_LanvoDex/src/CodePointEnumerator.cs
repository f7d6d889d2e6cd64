/*
 * Walks a string as a sequence of int values, consuming two chars per step where BitMask.ᜀ accepts
 * the position and one otherwise. The object is its own enumerator, so GetEnumerator shares
 * position with the caller. Reset, which the constructor calls, rewinds to the start.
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
        if (position < text.Length)
        {
            // A two-char step takes its value from BitMask.ᜁ instead of the single char.
            if (BitMask.ᜀ(text, position))
            {
                current = BitMask.ᜁ(text, position);
                position += 2;

                return true;
            }

            current = text[position];
            position++;

            return true;
        }

        return false;
    }

    public void Reset()
    {
        position = 0;
    }

    object IEnumerator.Current
    {
        get
        {
            // Position 0 means no MoveNext has succeeded since construction or Reset.
            if (position == 0)
            {
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 5));
            }

            return current;
        }
    }

    /// <summary>
    /// Gets the number of code points.
    /// </summary>
    /// <returns></returns>
    public static int CountCodePoints(string value)
    {
        int num = 0;

        CodePointEnumerator lhs = new CodePointEnumerator(value);
        // Each successful MoveNext counts once, so an empty string yields 0.
        while (lhs.MoveNext())
        {
            num++;
        }

        return num;
    }
}
