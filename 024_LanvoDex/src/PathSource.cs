/// <summary>
/// Base for sources that produce an array of ContentItem2 path items.
/// </summary>
internal abstract class PathSource
{
    internal abstract ContentItem2[] CreatePaths();

    protected PathSource()
    {
    }
}
