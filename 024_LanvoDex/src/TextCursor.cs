/*
 * Keeps a string as per-character data: a charMap from index to char, one scope Hashtable per
 * character for tagged values, and one marker per character. MarkRange writes tag values over a
 * range and adjusts the markers at its edges. The scan methods then walk forward or back from
 * position to where a tag's value or a marker run changes. Initialize rebuilds all three together,
 * since every index lookup assumes they match the text length.
 */
using System;
using System.Collections;

internal class TextCursor : TextSourceBase
{
    internal int[] markers;
    internal int position;
    internal string text;
    internal static int MarkStart;
    internal static int MarkEnd;
    internal static int MarkBoundary;
    internal static int MarkNone;
    private int lineNumber;
    private int columnNumber;
    internal Hashtable charMap = new Hashtable();
    internal Hashtable properties = new Hashtable();
    internal ArrayList scopes = new ArrayList();

    public TextCursor()
    {
    }

    public TextCursor(string A_0)
    {
        text = "";
        Initialize();
        // The argument becomes a properties key with an empty value, while the text stays empty.
        if (!Attributes().ContainsKey(A_0))
        {
            Attributes().Add(A_0, "");
        }
    }

    public TextCursor(TextCursor A_0)
    {
        CopyFrom(A_0);
    }

    public virtual void SetName(string A_0)
    {
        text = A_0;
        Initialize();
    }

    public virtual void ResetText(string A_0)
    {
        // The argument is not used; this rebuilds everything from the current text and drops
        // existing properties, scopes and markers.
        Initialize();
    }

    public virtual void MarkRange(TextCursor A_0, object[] A_1, int A_2, int A_3)
    {
        A_2 = Math.Max(A_2, 0);
        A_3 = Math.Min(A_3, text.Length - 1);
        // Before overwriting, a MarkEnd at the start moves to the previous slot if that slot was
        // MarkBoundary, and otherwise clears it. After the range, a MarkEnd is cleared and a
        // MarkBoundary becomes MarkStart.
        if (A_2 > 0 && markers[A_2] == MarkEnd)
        {
            if (markers[A_2 - 1] == MarkBoundary)
            {
                markers[A_2 - 1] = MarkEnd;
            }
            else
            {
                markers[A_2 - 1] = MarkNone;
            }
        }

        if (A_3 + 1 < markers.Length && markers[A_3 + 1] == MarkEnd)
        {
            markers[A_3 + 1] = MarkNone;
        }
        else if (A_3 + 1 < markers.Length && markers[A_3 + 1] == MarkBoundary)
        {
            markers[A_3 + 1] = MarkStart;
        }

        for (int num = A_2; num <= A_3; num++)
        {
            markers[num] = MarkNone;
            // Indices past the end of A_1 reuse its last value, so an A_1 of length 2 over indices
            // 0 to 4 gives A_1[0] and then A_1[1] four times. An empty A_1 throws, and Add throws
            // if A_0 is already a key in that scope.
            int num2 = Math.Min(num, A_1.Length - 1);
            ((IDictionary) scopes[num]).Add(A_0, A_1[num2]);
        }
    }

    public virtual Hashtable Attributes()
    {
        return properties;
    }

    public virtual object GetProperty(string A_0)
    {
        if (properties.ContainsKey(A_0))
        {
            return properties[A_0];
        }

        return null;
    }

    public virtual IDictionary Metadata()
    {
        return (IDictionary) scopes[position];
    }

    /// <summary>
    /// Returns the first index after position whose marker is not MarkBoundary, with no end check.
    /// </summary>
    public virtual int Mode()
    {
        int num = position;
        do
        {
            num++;
        } while (markers[num] == MarkBoundary);

        return num;
    }

    public virtual int ScopeEnd(TextCursor A_0)
    {
        // Returns the first later index whose value for A_0 differs, or scopes.Count: with values
        // x, x, y and position 0 it returns 2. A null current value finds the next non-null one
        // instead.
        int num = position;
        object obj = Metadata()[A_0];
        if (obj != null)
        {
            do
            {
                num++;
            } while (num < scopes.Count && obj.Equals(((IDictionary) scopes[num])[A_0]));
        }
        else
        {
            do
            {
                num++;
            } while (num < scopes.Count && ((IDictionary) scopes[num])[A_0] == null);
        }

        return num;
    }

    public virtual int IndexOfScope(Hashtable A_0)
    {
        int num = position;
        // Hashtable.Equals compares references, so this stops at the first later scope that is a
        // different table object.
        do
        {
            num++;
        } while (A_0.Equals(scopes[num]));

        return num;
    }

    public virtual int ModeStart()
    {
        int num = position;
        while (markers[num] == MarkBoundary)
        {
            num--;
        }

        return num;
    }

    public virtual int Seek(TextCursor A_0)
    {
        // Walks back from position-1 while the previous scope holds the same value. Reading
        // scopes[-1] throws, and the catch returns the index reached, so values x, x, x at
        // position 2 give 0.
        int num = position - 1;
        object obj = Metadata()[A_0];
        try
        {
            if (obj != null)
            {
                while (obj.Equals(((IDictionary) scopes[num - 1])[A_0]))
                {
                    num--;
                }
            }
            else
            {
                while (((IDictionary) scopes[num - 1])[A_0] == null)
                {
                    num--;
                }
            }
        }
        catch (ArgumentOutOfRangeException index_out_of_range_exception)
        {
            object message = index_out_of_range_exception.Message;
        }

        return num;
    }

    public virtual int LastIndexOfScope(Hashtable A_0)
    {
        int num = position;
        try
        {
            while (A_0.Equals(scopes[num - 1]))
            {
                num--;
            }
        }
        catch (ArgumentOutOfRangeException index_out_of_range_exception)
        {
            object obj = index_out_of_range_exception.Message;
        }

        return num;
    }

    public virtual char CurrentChar()
    {
        return (char) charMap[position];
    }

    private void Initialize()
    {
        properties = new Hashtable();
        scopes = new ArrayList();
        charMap = new Hashtable();
        columnNumber = text.Length;
        for (int i = 0; i < text.Length; i++)
        {
            scopes.Add(new Hashtable());
            charMap.Add(i, text[i]);
        }

        markers = new int[text.Length];
        for (int num = 0; num < markers.Length; num++)
        {
            markers[num] = MarkNone;
        }
    }

    private void CopyFrom(TextCursor A_0)
    {
        properties = A_0.Attributes();
        // The copy length is the source's columnNumber minus lineNumber; lineNumber is never set
        // here, so for a source built by Initialize this is its text length.
        int num = A_0.ColumnNumber() - A_0.LineNumber();
        columnNumber = num;
        scopes = new ArrayList(num);
        markers = new int[num];
        // The first char comes from Peek and each later one from CharAt(Position()+1), which also
        // moves the source's position. Scope i therefore copies the source's Metadata at its
        // starting position plus i, while properties is shared rather than copied.
        char c = A_0.Peek();
        char[] chrs = new char[num];
        for (int i = 0; i < num; i++)
        {
            chrs[i] = c;
            charMap.Add(i, c);
            markers[i] = MarkNone;
            scopes.Add(new Hashtable(A_0.Metadata()));
            c = A_0.CharAt(A_0.Position() + 1);
        }

        text = new string(chrs);
    }

    public virtual char Peek()
    {
        if (charMap.Count > 0)
        {
            return (char) charMap[0];
        }

        return '\0';
    }

    public virtual int LineNumber()
    {
        return lineNumber;
    }

    public virtual int ColumnNumber()
    {
        return columnNumber;
    }

    public virtual int Position()
    {
        return position;
    }

    public virtual void SetPosition(int A_0)
    {
        position = A_0;
    }

    public virtual char Current()
    {
        return (char) charMap[charMap.Count - 1];
    }

    public virtual char NextChar()
    {
        if (position + 1 <= charMap.Count - 1)
        {
            return (char) charMap[position + 1];
        }

        return (char) charMap[position];
    }

    public virtual char Previous()
    {
        // Positions 0 and 1 both return the first char.
        if (position - 1 >= 1)
        {
            return (char) charMap[position - 1];
        }

        return (char) charMap[0];
    }

    public virtual char CharAt(int A_0)
    {
        // Position is set before the bounds checks, so an out-of-range index still moves the
        // cursor while returning a space.
        position = A_0;
        if (charMap.Count - 1 < A_0)
        {
            return ' ';
        }

        if (A_0 < 0)
        {
            return ' ';
        }

        return (char) charMap[A_0];
    }

    static TextCursor()
    {
        MarkStart = 2;
        MarkEnd = 3;
        MarkBoundary = 1;
        MarkNone = 0;
    }
}
