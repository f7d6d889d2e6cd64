/// <summary>
/// Base for sources that hand back their content as an array of ContentPart.
/// </summary>
internal abstract class ContentProvider
{
    internal abstract ContentPart[] GetSources();
}
