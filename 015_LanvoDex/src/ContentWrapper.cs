/// <summary>
/// Holds one ContentData, which starts empty and can be replaced through SetContent; CreateWrapper
/// wraps a Snapshot of whatever content is current in a new ContentSnapshot.
/// </summary>
internal class ContentWrapper : ItemSourceBase
{
    private ContentData content;

    public ContentData GetContent()
    {
        return content;
    }

    public void SetContent(ContentData value)
    {
        content = value;
    }

    public override ContentView CreateWrapper()
    {
        return new ContentSnapshot(content.Snapshot());
    }

    public ContentWrapper()
    {
        content = new ContentData();
    }
}
