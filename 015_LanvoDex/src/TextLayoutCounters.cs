/// <summary>
/// Groups plain integer index, bound, size, offset and length fields, with no logic of its own.
/// </summary>
internal class TextLayoutCounters
{
    public int StartIndex;

    public int EndIndex;

    public int LeftBound;

    public int RightBound;

    public int TopBound;

    public int BottomBound;

    public int Width;

    public int Height;

    public int Offset;

    public int Length;
}
