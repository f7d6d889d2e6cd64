/// <summary>
/// Holds a level byte, which is 11 until changed, and a Fragment that is built from the shared
/// ByteBuffer on the first read of Content and reused afterward.
/// </summary>
internal class LeveledContent
{
    private Fragment content;
    private ByteBuffer buffer;
    private byte level = 11;

    internal LeveledContent(ByteBuffer buffer)
    {
        this.buffer = buffer;
    }

    internal byte Level
    {
        get { return level; }
        set { level = value; }
    }

    internal Fragment Content
    {
        get
        {
            if (content == null)
            {
                content = new Fragment(buffer);
            }
            return content;
        }
    }
}
