using System;
using System.Collections;
using LanvoDex.Actions;

/// <summary>
/// A class for enumerating a unicode string.
/// </summary>
internal class CodePointEnumerable : IEnumerable, IEnumerator
{
    private readonly string text;
    private int current;
    private int position;

    /// <summary>
    /// Initializes a new instance of the <see cref="CodePointEnumerable"/> class.
    /// </summary>
    /// <param name="unicode">The unicode string.</param>
    public CodePointEnumerable(string unicode)
    {
        text = unicode;
        Reset();
    }

    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    /// <returns>
    /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
    /// </returns>
    public IEnumerator GetEnumerator()
    {
        return this;
    }

    /// <summary>
    /// Advances the enumerator to the next element of the collection.
    /// </summary>
    /// <returns>
    /// true if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection.
    /// </returns>
    public bool MoveNext()
    {
        if (position >= text.Length)
        {
            return false;
        }
        else if (CodePoints.IsSurrogatePairAt(text, position))
        {
            current = CodePoints.CodePointAt(text, position);
            position += 2;
        }
        else
        {
            current = text[position];
            position++;
        }
        return true;
    }

    /// <summary>
    /// Sets the enumerator to its initial position, which is before the first element in the collection.
    /// </summary>
    public void Reset()
    {
        position = 0;
    }

    /// <summary>
    /// Gets the element in the collection at the current position of the enumerator.
    /// </summary>
    /// <returns>The element in the collection at the current position of the enumerator.</returns>
    object IEnumerator.Current
    {
        get
        {
            if (position == 0)
            {
                throw new InvalidOperationException(PdfNamedAction.DecodeString(
"\xbbaa\x6a6a\xaaab\x6161\xaa61\x6a6a\xaaab\x6b6b\xaaac\x6c6c\xaaad\x6d6d\xaaae\x6e6e\xbbaf\x6f6f", 0
));
            }
            return current;
        }
    }

    /// <summary>
    /// Gets the length of the specified string in code points.
    /// </summary>
    /// <param name="s">The string.</param>
    /// <returns>The length.</returns>
    public static int CountCodePoints(string s)
    {
        int length = 0;
        CodePointEnumerable enumerator = new CodePointEnumerable(s);
        while (enumerator.MoveNext())
        {
            length++;
        }
        return length;
    }
}
