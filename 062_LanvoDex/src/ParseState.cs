/*
 * A mutable set of position, nesting, size and delimiter fields plus an untyped Payload. The
 * constructor sets every number to zero, both chars to '\0' and Payload to null.
 */
using System;

internal class ParseState
{
    public int StartIndex;
    public int EndIndex;
    public int Depth;
    public int Width;
    public int Height;
    public Int16 Level;
    public char Separator;
    public char Terminator;
    public object Payload;

    public ParseState()
    {
        Depth = 0;
        Width = 0;
        Height = 0;
        Level = 0;
        Separator = '\0';
        Terminator = '\0';
        Payload = null;
        StartIndex = 0;
        EndIndex = 0;
    }
}
