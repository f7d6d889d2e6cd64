/*
 * Marks a window over a string by its start and length, and reads characters by index relative to
 * the start. Advance narrows the window from the front and Retreat narrows it from the back.
 * SetLength clamps the window so it never runs past the end of Text, and SetStart never moves
 * beyond End, which keeps End fixed. Clone copies the fields with MemberwiseClone, so copies share
 * the string but move independently.
 */
using System;

internal class StringCursor
{
    private int length;

    private int start;

    private string text;

    public StringCursor(string strQuote)
    {
        if (strQuote == null)
            throw new ArgumentNullException("strQuote");
        this.text = strQuote;
        // The length is still 0 here, so SetStart(0) sees End 0, and the following SetLength then
        // opens the window over the whole string.
        this.SetStart(0);
        this.SetLength(strQuote.Length);
    }

    public char Current
    {
        get
        {
            // Current and Last go through CharAt, so on an empty window both throw
            // ArgumentOutOfRangeException.
            return this.CharAt(0);
        }
    }

    public bool HasMore
    {
        get
        {
            return this.Length > 0;
        }
    }

    public char Last
    {
        get
        {
            return this.CharAt(this.Length - 1);
        }
    }

    public int Start
    {
        get
        {
            return this.start;
        }
    }

    public void SetStart(int value)
    {
        // End stays fixed. With start 2 and length 5 (End 7), SetStart(4) gives length 3, and
        // SetStart(9) stops at start 7 with length 0.
        int end = this.End;
        if (value > this.End)
        {
            this.start = this.End;
            this.SetLength(end - this.start);
        }
        else
        {
            this.start = value;
            this.SetLength(end - this.start);
        }
    }

    public int End
    {
        get
        {
            return this.start + this.Length;
        }
    }

    public void SetEnd(int value)
    {
        // An end before Start empties the window but leaves Start where it is.
        if (value < this.Start)
        {
            this.SetLength(0);
            return;
        }

        this.SetLength(value - this.start);
    }

    public int Length
    {
        get
        {
            return this.length;
        }
    }

    public void SetLength(int value)
    {
        // Lengths past the string are clamped: with text length 10 and start 7, SetLength(5) gives
        // length 3.
        if (this.Start + value > this.Text.Length)
        {
            this.length = this.Text.Length - this.Start;
            return;
        }

        this.length = value;
    }

    public string Text
    {
        get
        {
            return this.text;
        }
        // Replacing the text does not re-clamp start or length against the new string.
        set
        {
            this.text = value;
        }
    }

    public override string ToString()
    {
        return this.text.Substring(this.start, this.length);
    }

    public char CharAt(int i)
    {
        if (i < 0 || i >= this.Length)
            throw new ArgumentOutOfRangeException("i");

        return this.text[this.Start + i];
    }

    public void Advance(int count)
    {
        this.SetStart(this.Start + count);
    }

    /// <summary>
    /// Moves End back by count while Start stays put.
    /// </summary>
    public void Retreat(int count)
    {
        this.SetEnd(this.End - count);
    }

    public StringCursor Clone()
    {
        return (StringCursor) base.MemberwiseClone();
    }
}
