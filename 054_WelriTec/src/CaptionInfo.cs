/// <summary>
/// Holds a caption's title and description as two plain strings, with unchecked get and set access.
/// </summary>
internal class CaptionInfo
{
    private string title;
    private string description;

    internal string Title
    {
        get { return title; }
        set { title = value; }
    }

    internal string Description
    {
        get { return description; }
        set { description = value; }
    }
}
