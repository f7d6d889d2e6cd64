/*
 * Treats part of Text as a window that starts at Position and holds Remaining characters. Moving
 * the start keeps the end fixed, moving the end keeps the start fixed, and both are clamped to the
 * text.
 */
using System;

internal class StringCursor
{    
    private int _length;
    private int _offset;
    private string _text;
    
    public StringCursor(string aInner)
    {
        if (aInner == null)
            throw new ArgumentNullException("");
   
        _text = aInner;
        // Position is set first so that SetRemaining clamps the length against it.
        SetPosition(0);
        SetRemaining(aInner.Length);
    }
    
    public char Current {
        get {
        return CharAt( 0 ); 
        }
    }
    
    public bool HasRemaining {
        get 
        {
            return this.Remaining > 0;
        }
    }
    
    public char Last {
        get {
        return CharAt( this.Remaining - 1 ); 
        }
    }   

    public int Position {
        get {return this._offset;}
    }

    public void SetPosition(int aPosition)
    {
        int end = this.End;
        // A start past the end stops at End and leaves the window empty: for text abcdef with
        // window 1..5, SetPosition(7) gives offset 5 and Remaining 0.
        if (aPosition > end)
            this._offset = end;
        else
            this._offset = aPosition;
        SetRemaining( end - this._offset );
    }

    public int End => this._offset + this.Remaining;

    public void SeekTo(int aEnd)
    {
        // An end before the start empties the window instead of making the length negative.
        if (aEnd < this.Position)
            SetRemaining(0);
        else
            SetRemaining(aEnd - this._offset);
    }
    
    public int Remaining {
        get{return this._length;}
    }

    public void SetRemaining(int aLength)
    {
        if (Position + aLength > Text.Length)
            this._length = Text.Length - Position;
        else
            this._length = aLength;
    }

    public string Text {
        get{return _text;}
        set{_text = value;}
    }

    public override string ToString()
    { 
        return _text.Substring(_offset, _length);    
    } 
    
    public char CharAt(int aIdx)
    {
    // Indexes are relative to Position, so Current and Last throw on an empty window.
    if (aIdx<0 || aIdx>=this.Remaining)
        {
        throw new ArgumentOutOfRangeException("");
        }
    return _text[Position+aIdx];
    }

    public void Skip(int n)
        {
        this.SetPosition(this.Position + n );
    }
    
    public void Shrink (int aNum)
    {
        this.SeekTo( this.End - aNum );
    }
    
    public StringCursor Clone()
    {        
        // The copy refers to the same immutable string but moves through it independently.
        return (StringCursor)MemberwiseClone(); 
    }
}
