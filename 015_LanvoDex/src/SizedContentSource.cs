/// <summary>
/// Abstract content source with a stored length. Subclasses supply the stream and the content
/// object. IsAvailable is true unless it is overridden.
/// </summary>
internal abstract class SizedContentSource
{
    private long length;
    public abstract System.IO.Stream OpenStream();
    public abstract object GetContent();
    public virtual bool IsAvailable()
    {
        return true;
    }

    /// <summary>
    /// Length is only stored as set, not computed from the stream.
    /// </summary>
    public long Length
    {
        get
        {
            return length;
        }

        set
        {
            length = value;
        }
    }
}
