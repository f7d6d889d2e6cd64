/// <summary>
/// Marker element with no data, added to an element list by the parser's parameterless Merge.
/// </summary>
internal class LineBreak : ElementBase
{
    public LineBreak()
    {
    }
}
