/// <summary>
/// Walks a string one character at a time through the ICursor contract. The position starts before
/// the first character, MoveNext steps forward, Current reads the character there, and EndOfText
/// reports when the position has passed the last character. Several other members return fixed
/// values.
/// </summary>
internal class StringCursor : ICursor
{
    private readonly string text;
    private int position;
    internal StringCursor(string text, bool moveToFirst)
    {
        this.text = text;
        // Starting at -1 puts the cursor before index 0, so the first MoveNext lands on the first
        // character; moveToFirst makes that call right away.
        position = -1;
        if (moveToFirst)
        {
            MoveNext();
        }
    }

    public bool MoveNext()
    {
        position++;
        // For "ab", successive calls reach positions 0, 1 and 2 and return true, true and false.
        return !EndOfText();
    }

    public CursorState GetState()
    {
        return CursorState.GroupStart;
    }

    public void Advance(int count)
    {
    }

    public void SetPosition(int newPosition)
    {
        // The position is not checked against the text, so a later Current outside 0 to Length-1
        // throws from the string indexer.
        position = newPosition;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public CursorMode2 Mode()
    {
        return CursorMode2.Default;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetMode(CursorMode2 mode)
    {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool HasPending()
    {
        return false;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public char Current()
    {
        // Valid only after a MoveNext that returned true, since position -1 or Length is out of
        // range.
        return text[position];
    }
    [System.Runtime.CompilerServices.SpecialName]
    public WelriTec.DocumentObject Parent()
    {
        return null;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool EndOfText()
    {
        // Empty text is at its end as soon as the position reaches 0.
        return position >= text.Length;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int BufferSize()
    {
        return 1024;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int ChunkSize()
    {
        return 1024;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int LookaheadLimit()
    {
        return 1024;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsRaw()
    {
        return false;
    }
}
