/// <summary>
/// Plain holder of a start index, an end index and a length; nothing keeps these three consistent.
/// </summary>
internal class TextRange
{
    internal int StartIndex;

    internal int EndIndex;

    internal int Length;
}
