/// <summary>
/// Adds a caption string to FontDescriptor; Duplicate casts this object's ICloneable clone back to
/// CaptionStyle.
/// </summary>
internal class CaptionStyle : FontDescriptor
{
    private string caption;

    internal string Caption()
    {
        return caption;
    }

    internal void Caption(string A_0)
    {
        caption = A_0;
    }

    internal CaptionStyle Duplicate()
    {
        return (CaptionStyle)((System.ICloneable)this).Clone();
    }
}
