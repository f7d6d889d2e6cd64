/*
 * Tracks a window, set by Offset and Length, over a source string and kept inside the string's
 * bounds. Advance moves the start forward while keeping the end, Seek and Unconsume move the end,
 * and ToString returns the text inside the window.
 */
using System;

internal class StringCursor
{
    private int mLength;
    private int mOffset;
    private string mStringData;

    public StringCursor(string A_0)
    {
        if (A_0 == null)
            throw new ArgumentNullException("stringData");

        mStringData = A_0;
        SetOffset(0);
        SetLength(A_0.Length);
    }

    public char FirstChar
    {
        get { return CharAt(0); }
    }

    public bool HasRemaining
    {
        get { return Length > 0; }
    }

    public char LastChar
    {
        get { return CharAt(Length - 1); }
    }

    public int Offset
    {
        get { return mOffset; }
    }

    public void SetOffset(int A_0)
    {
        int end = End;
        // Clamping the offset to End and then recomputing the length keeps the end fixed. With
        // "hello world", Advance(6) leaves "world".
        if (A_0 > end)
        {
            mOffset = end;
        }
        else
        {
            mOffset = A_0;
        }

        SetLength(end - mOffset);
    }

    public int End
    {
        get { return mOffset + Length; }
    }

    public void Seek(int A_0)
    {
        // Seeking before the start empties the window instead of moving Offset back.
        if (A_0 < Offset)
        {
            SetLength(0);
            return;
        }

        SetLength(A_0 - mOffset);
    }

    public int Length
    {
        get { return mLength; }
    }

    public void SetLength(int A_0)
    {
        if (Offset + A_0 > Source.Length)
            mLength = Source.Length - Offset;
        else
            mLength = A_0;
    }

    public string Source
    {
        get { return mStringData; }
    }

    public void SetSource(string A_0)
    {
        mStringData = A_0;
    }

    public override string ToString()
    {
        return mStringData.Substring(mOffset, mLength);
    }

    public char CharAt(int A_0)
    {
        if (A_0 >= 0 && A_0 < Length)
        {
            return mStringData[Offset + A_0];
        }

        throw new ArgumentOutOfRangeException("index");
    }

    public void Advance(int A_0)
    {
        SetOffset(Offset + A_0);
    }

    /// <summary>
    /// Pulls the end back by A_0. On "world" at offset 6, Unconsume(2) calls Seek(9) and leaves
    /// "wor".
    /// </summary>
    public void Unconsume(int A_0)
    {
        Seek(End - A_0);
    }

    public StringCursor Clone()
    {
        // Strings are immutable, so the copy can move independently of this cursor.
        return (StringCursor) MemberwiseClone();
    }
}
