/// <summary>
/// Groups an image's owning embedded object with its name, path, title, alt and note strings.
/// </summary>
internal class ImageDescriptor
{
    internal EmbeddedObject Owner;
    internal string ImageName;
    internal string ImagePath;
    internal string ImageTitle;
    internal string ImageAlt;
    internal string ImageNote;


    public ImageDescriptor()
    {
    }
}
