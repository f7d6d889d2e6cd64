/*
 * Subclasses supply Write. RenderToStream runs it against a new MemoryStream, and ToBytes copies
 * that stream into an array and disposes it.
 */
using System.IO;

internal abstract class ContentSerializer
{
    internal abstract void Write(ByteWriter writer);
    
    internal MemoryStream RenderToStream()
    {
        MemoryStream result = new MemoryStream();
        ByteWriter writer = new ByteWriter(result);
        Write(writer);
        return result;
    }
    
    internal byte[] ToBytes()
    {
        using (MemoryStream stream = RenderToStream())
        {
            return stream.ToArray();
        }
    }
}
