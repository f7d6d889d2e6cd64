/*
 * Walks a string one code point at a time, joining each surrogate pair that SurrogateHelper
 * detects into one int value and otherwise yielding the single char. The object is both sequence
 * and cursor, so its position is shared by every loop over it. CountPairs runs a fresh instance to
 * the end to count code points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using WelriTec;

internal class CharPairEnumerator : IEnumerable, IEnumerator
{
    private readonly string text;

    private int current;

    private int position;

    object IEnumerator.Current
    {
        get
        {
            // position stays 0 only before the first successful MoveNext, so reading Current at
            // that point throws.
            if (position == 0)
            {
                throw new InvalidOperationException(Encoding.UTF8.GetString(new byte[] { 208, 205, 198, 205, 182, 216, 215, 215, 217, 213, 194, 209, 217, 214, 205, 196, 208, 181, 176, 139, 208, 181, 194, 176, 182, 213, 194, 208, 197, 216, 215, 215, 217, 213, 194, 209, 217, 214, 205, 196, 208, 181, 176, 139, 208, 181, 194, 176, 182, 213, 194, 208, 197, 216, 215, 215, 217, 213, 194, 209, 217, 214, 205, 196, 208, 181, 176, 139, 205, 212, 193, 217, 205, 194, 216, 215, 215, 217, 213, 194, 209, 217, 214, 205, 196, 208, 181, 176, 139, 205, 212, 193, 217, 205, 194, 216, 215, 215, 217, 213, 194, 209, 217, 214, 205, 196, 208, 181, 176, 139, 205, 212, 193, 217, 205, 194 }, 0, 116));
            }
            return current;
        }
    }

    public CharPairEnumerator(string value)
    {
        text = value;
        Reset();
    }

    public IEnumerator GetEnumerator()
    {
        // Returns this same cursor without resetting it.
        return this;
    }

    public static int CountPairs(string value)
    {
        int num = 0;
        CharPairEnumerator enumerator = new CharPairEnumerator(value);
        while (enumerator.MoveNext())
        {
            num++;
        }
        return num;
    }

    public bool MoveNext()
    {
        if (position < text.Length)
        {
            // A pair advances position by two chars, so a three-char string ending in a pair
            // yields 2 values.
            if (SurrogateHelper.IsSurrogatePairAt(text, position))
            {
                current = SurrogateHelper.GetCodePointAt(text, position);
                position += 2;
            }
            else
            {
                current = text[position];
                position++;
            }
            return true;
        }
        return false;
    }

    public void Reset()
    {
        position = 0;
    }
}
