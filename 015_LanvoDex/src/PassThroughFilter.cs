/// <summary>
/// Gives TextCursor a virtual Transform that returns its argument unchanged.
/// </summary>
internal class PassThroughFilter : TextCursor
{
    public virtual TextCursor Transform(TextCursor cursor)
    {
        return cursor;
    }
}
