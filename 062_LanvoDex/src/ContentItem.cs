/// <summary>
/// Holds one AttributeBag, set through the constructor or the write-only Content property and read
/// back through Stream. It stays null until set.
/// </summary>
internal class ContentItem : ContentOwner
{
    private AttributeBag content;

    public ContentItem(AttributeBag source)
    {
        Content = source;
    }

    public ContentItem()
    {
    }

    public AttributeBag Stream
    {
        get
        {
            return content;
        }
    }

    public AttributeBag Content
    {
        set
        {
            content = value;
        }
    }
}
