/*
 * Keeps a text string together with per-character state: a character map keyed by index, one
 * attribute Hashtable per character in Segments, and one int mark per character in Marks. Reset
 * rebuilds all of these from Text, so Text must be set before Reset runs. A shared Position cursor
 * drives navigation: CharAt and SetPosition move it, and the run searches start from it to find
 * where a stretch of equal attribute values or set marks begins or ends. CopyAttributes writes one
 * key across a range and adjusts the marks at the range edges. CopyFrom builds a new instance by
 * walking another instance's cursor forward.
 */
using System;
using System.Collections;

class Canvas7 : DocumentBase
{
    /// <summary>
    /// One mark per character, each being MarkNone, MarkSet, MarkLeft or MarkRight; Reset sizes it
    /// to Text.Length and clears every entry to MarkNone.
    /// </summary>
    internal int[] Marks;

    /// <summary>
    /// Shared cursor read by the run searches and the character readers; CharAt moves it even on an
    /// out-of-range index, and CopyFrom advances the source's cursor as a side effect.
    /// </summary>
    internal int Position;

    internal string Text;

    /// <summary>
    /// Maps each boxed int index to the character at that index; the character readers look
    /// characters up here rather than indexing Text.
    /// </summary>
    internal Hashtable CharMap = new Hashtable();

    internal Hashtable Attributes = new Hashtable();

    /// <summary>
    /// Holds one Hashtable per character, with attribute values keyed by Canvas7 instances, as
    /// CopyAttributes and the run searches read and write them.
    /// </summary>
    internal ArrayList Segments = new ArrayList();

    /// <summary>
    /// The four mark values are assigned in the static constructor: MarkNone 0, MarkSet 1,
    /// MarkRight 2 and MarkLeft 3.
    /// </summary>
    internal static int MarkRight;

    private int length;

    /// <summary>
    /// Character count: Text.Length after Reset, or the copied count after CopyFrom.
    /// </summary>
    private int total;

    internal static int MarkLeft;

    internal static int MarkSet;

    internal static int MarkNone;

    public Canvas7()
    {
    }

    public Canvas7(string name)
    {
        // Text must be non-null before Reset, which reads Text.Length; with the empty string Reset
        // builds zero segments, marks and characters.
        this.Text = "";
        Reset();
        if (!GetAttributes().ContainsKey((object)name))
        {
            // Added after Reset, which replaces Attributes, so this entry is kept on the instance.
            GetAttributes().Add((object)name, (object)"");
        }
    }

    public Canvas7(Canvas7 source)
    {
        // CharMap here is still the empty table from the field initializer, and CopyFrom fills it.
        CopyFrom(source);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void SetText(string text)
    {
        this.Text = text;
        // Reset discards every attribute, segment value and mark, so entries made before SetText
        // are lost.
        Reset();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void Rebuild(string text)
    {
        Reset();
    }

    public virtual void CopyAttributes(Canvas7 key, object[] values, int start, int end)
    {
        start = Math.Max(start, 0);
        // Only start is raised to 0; end is capped at the last index, and end+1 is read only
        // while it stays below Marks.Length.
        end = Math.Min(end, this.Text.Length - 1);
        // When the range starts on a MarkLeft, the mark before the range is adjusted: MarkSet
        // becomes MarkLeft, and any other value becomes MarkNone.
        if (start > 0 && this.Marks[start] == Canvas7.MarkLeft)
        {
            if (this.Marks[start - 1] == Canvas7.MarkSet)
            {
                this.Marks[start - 1] = Canvas7.MarkLeft;
            }
            else
            {
                this.Marks[start - 1] = Canvas7.MarkNone;
            }
        }
        // The mark just after the range is adjusted as well: MarkLeft becomes MarkNone and MarkSet
        // becomes MarkRight, while other values stay.
        if (end + 1 < this.Marks.Length && this.Marks[end + 1] == Canvas7.MarkLeft)
        {
            this.Marks[end + 1] = Canvas7.MarkNone;
        }
        else if (end + 1 < this.Marks.Length && this.Marks[end + 1] == Canvas7.MarkSet)
        {
            this.Marks[end + 1] = Canvas7.MarkRight;
        }
        int index = start;
        while (index <= end)
        {
            this.Marks[index] = Canvas7.MarkNone;
            // values is indexed by the absolute character index and clamped to its last element;
            // for example, with start 2, end 4 and three values, positions 2, 3 and 4 all receive
            // values[2].
            int valueIndex = Math.Min(index, values.Length - 1);
            ((IDictionary)this.Segments[index])[(object)key] = values[valueIndex];
            index++;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual Hashtable GetAttributes()
    {
        return this.Attributes;
    }

    public virtual object GetAttribute(string name)
    {
        if (this.Attributes.ContainsKey((object)name))
        {
            return this.Attributes[(object)name];
        }
        return null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual IDictionary CurrentSegment()
    {
        // A Position outside 0 to Count - 1 makes the ArrayList indexer throw
        // ArgumentOutOfRangeException.
        return (IDictionary)this.Segments[this.Position];
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int SkipMarkedRun()
    {
        // Starts one past Position and skips MarkSet entries, returning the first index that is
        // not MarkSet, or Marks.Length; for Marks [0,1,1,0] at Position 0 it returns 3.
        int index = this.Position;
        do
        {
            index++;
        }
        while (index < this.Marks.Length && this.Marks[index] == Canvas7.MarkSet);
        return index;
    }

    public virtual int NextIndexOfSegment(Canvas7 key)
    {
        // Returns the index just past the run that starts at Position and whose values for key
        // equal the current value by Equals (or are all null); the result can equal
        // Segments.Count.
        int index = this.Position;
        object value = this.CurrentSegment()[(object)key];
        if (value != null)
        {
            do
            {
                index++;
            }
            while (index < this.Segments.Count && value.Equals(((IDictionary)this.Segments[index])[(object)key]));
        }
        else
        {
            do
            {
                index++;
            }
            while (index < this.Segments.Count && ((IDictionary)this.Segments[index])[(object)key] == null);
        }
        return index;
    }

    public virtual int IndexOfSegment(Hashtable segment)
    {
        // Compares whole segment tables with Equals, which for Hashtable means reference identity.
        int index = this.Position;
        do
        {
            index++;
        }
        while (segment.Equals(this.Segments[index]));
        return index;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int SkipMarkedRunBack()
    {
        // Unlike SkipMarkedRun, this tests Position itself and stops at 0; for Marks [1,1,1] at
        // Position 2 it returns 0.
        int index = this.Position;
        while (index > 0 && this.Marks[index] == Canvas7.MarkSet)
        {
            index--;
        }
        return index;
    }

    public virtual int LastIndexOfSegment(Canvas7 key)
    {
        // Walks back while the previous segment holds the same value for key, giving the first
        // index of the run.
        int index = this.Position;
        object value = this.CurrentSegment()[(object)key];
        try
        {
            // The loops end on a differing value or when index reaches 0, where Segments[-1]
            // throws ArgumentOutOfRangeException and the catch below leaves 0 as the result.
            if (value != null)
            {
                while (value.Equals(((IDictionary)this.Segments[index - 1])[(object)key]))
                {
                    index--;
                }
            }
            else
            {
                while (((IDictionary)this.Segments[index - 1])[(object)key] == null)
                {
                    index--;
                }
            }
        }
        catch (ArgumentOutOfRangeException ex)
        {
            string message = ex.Message;
        }
        return index;
    }

    public virtual int FindSegmentBack(Hashtable segment)
    {
        // Performs the same backward walk as LastIndexOfSegment but matches whole tables by
        // reference; at the start, the thrown ArgumentOutOfRangeException ends the walk with 0.
        int index = this.Position;
        try
        {
            while (segment.Equals(this.Segments[index - 1]))
            {
                index--;
            }
        }
        catch (ArgumentOutOfRangeException ex)
        {
            string message = ex.Message;
        }
        return index;
    }

    public virtual char CurrentChar()
    {
        return (char)this.CharMap[(object)this.Position];
    }

    private void Reset()
    {
        // Attributes is replaced too, so anything a constructor or caller added earlier is
        // dropped.
        this.Attributes = new Hashtable();
        this.Segments = new ArrayList();
        this.CharMap = new Hashtable();
        // total follows Text.Length, while length is left untouched.
        this.total = this.Text.Length;
        for (int i = 0; i < this.Text.Length; i++)
        {
            this.Segments.Add((object)new Hashtable());
            this.CharMap.Add((object)i, (object)this.Text[i]);
        }
        this.Marks = new int[this.Text.Length];
        for (int j = 0; j < this.Marks.Length; j++)
        {
            this.Marks[j] = Canvas7.MarkNone;
        }
    }

    private void CopyFrom(Canvas7 source)
    {
        // Takes the table that GetAttributes returns without copying it, so with the base
        // implementation both instances share one attribute table.
        this.Attributes = source.GetAttributes();
        // The copy length is total minus length.
        int count = source.GetTotal() - source.GetLength();
        this.total = count;
        this.Segments = new ArrayList(count);
        this.Marks = new int[count];
        // The first character comes from source.FirstChar, while each segment comes from the
        // source's current Position; with total 3, length 0, text "abc" and the source at Position
        // 0, this yields "abc" with segments 0, 1 and 2 and leaves the source at Position 3.
        char c = source.FirstChar();
        char[] chars = new char[count];
        int index = 0;
        while (index < count)
        {
            chars[index] = c;
            this.CharMap.Add((object)index, (object)c);
            this.Marks[index] = Canvas7.MarkNone;
            // Each entry is a shallow copy of the source's current segment, and the source
            // position advances with each character.
            this.Segments.Add((object)new Hashtable(source.CurrentSegment()));
            // CharAt moves the source's Position to the next index; past the end it returns a
            // space, which is never stored because the loop ends first.
            c = source.CharAt(source.GetPosition() + 1);
            index++;
        }
        this.Text = new string(chars);
    }

    public virtual char FirstChar()
    {
        if (this.CharMap.Count > 0)
        {
            // Reads key 0 from CharMap, the first character.
            return (char)this.CharMap[(object)0];
        }
        // An empty map returns '\0' rather than failing the lookup.
        return '\0';
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int GetLength()
    {
        return this.length;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int GetTotal()
    {
        return this.total;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int GetPosition()
    {
        return this.Position;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void SetPosition(int position)
    {
        this.Position = position;
    }

    public virtual char LastChar()
    {
        // Keys run from 0 to Count - 1, so the highest key holds the last character.
        return (char)this.CharMap[(object)(this.CharMap.Count - 1)];
    }

    public virtual char NextChar()
    {
        // At the last index this returns the current character instead of reading past the end.
        if (this.Position + 1 <= this.CharMap.Count - 1)
        {
            return (char)this.CharMap[(object)(this.Position + 1)];
        }
        return (char)this.CharMap[(object)this.Position];
    }

    public virtual char PreviousChar()
    {
        // At Position 1 the else branch reads key 0, which is Position - 1 anyway, so only
        // Position 0 or below is clamped to the first character.
        if (this.Position - 1 >= 1)
        {
            return (char)this.CharMap[(object)(this.Position - 1)];
        }
        return (char)this.CharMap[(object)0];
    }

    public virtual char CharAt(int index)
    {
        // Position is set before the bounds check, so an out-of-range index still moves the cursor
        // while returning a space; CopyFrom relies on this to walk the source.
        this.Position = index;
        if (this.CharMap.Count - 1 < index || index < 0)
        {
            return ' ';
        }
        return (char)this.CharMap[(object)index];
    }

    static Canvas7()
    {
        // These assignments run before any instance is built, so Reset and CopyFrom see the final
        // mark values.
        Canvas7.MarkRight = 2;
        Canvas7.MarkLeft = 3;
        Canvas7.MarkSet = 1;
        Canvas7.MarkNone = 0;
    }
}
