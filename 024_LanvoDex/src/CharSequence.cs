/*
 * Walks a string one Unicode code point at a time, yielding a surrogate pair as one combined value
 * and any other char as itself. The instance is its own enumerator, so every foreach over it
 * shares one position, and CountUnits counts code points through the same walk.
 */
using System;
using System.Collections;
using System.Collections.Generic;

class CharSequence:IEnumerable,IEnumerator
{
    readonly string value;
    int currentChar;
    int index;
    public CharSequence(String value)
    {
        this.value = value;
        Reset();
    }

    #region IEnumerator and IEnumerable methods

    public IEnumerator GetEnumerator()
    {
        return this;
    }

    public bool MoveNext()
    {
        if (index >= value.Length)
        {
            return false;
        }

        // A pair moves the index by two so its low surrogate is not yielded again; for example,
        // for "a" followed by one pair, CountUnits returns 2 while Length is 3.
        if (CodePoints.IsSurrogatePairAt(value, index))
        {
            currentChar = CodePoints.CodePointAt(value, index);
            index += 2;
            return true;
        }

        currentChar = value[index++];
        return true;
    }

    public void Reset()
    {
        index = 0;
    }

    /// <summary>
    /// Object that represents the current element in the collection.
    /// 
    /// </summary>
    object IEnumerator.Current
    {
        get
        {
            // Index zero means no MoveNext has succeeded since construction or Reset.
            if (index == 0)
            {
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10));
            }
            return currentChar;
        }
    }

    /// <summary>
    /// Counts the elements that the enumerator yields for a string.
    /// </summary>
    /// <param name="value">A string</param>
    /// <returns>An int value</returns>
    public static int CountUnits(String value)
    {
        int length = 0;

        CharSequence en = new CharSequence(value);

        while (en.MoveNext())
        {
            length++;
        }
        return length;
    }

    #endregion
}
