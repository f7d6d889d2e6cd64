/*
 * Base for messages that carry a kind, a length and an IntKeyedSortedList body; subclasses supply
 * Write, and ToBytes runs it against a big-endian writer over a memory stream to get the bytes.
 */
using System.IO;

internal abstract class Envelope2
{
    // Fields
    private readonly IntKeyedSortedList body;
    private readonly int length;
    private readonly int kind;

    // Methods
    protected Envelope2(int kind, int length, IntKeyedSortedList body)
    {
        this.kind = kind;
        this.length = length;
        this.body = body;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Length() => 
        this.length;

    [System.Runtime.CompilerServices.SpecialName]
    public int Kind() => 
        this.kind;

    [System.Runtime.CompilerServices.SpecialName]
    public IntKeyedSortedList Body() => 
        this.body;

    public byte[] ToBytes()
    {
        byte[] buffer;
        MemoryStream stream = null;
        // The finally disposes the stream even when Write throws; the exception then reaches the
        // caller and no bytes are returned.
        try
        {
            stream = new MemoryStream();
            BigEndianWriter2 writer = new BigEndianWriter2(stream);
            this.Write(writer);
            buffer = stream.ToArray();
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
        return buffer;
    }

    public abstract void Write(BigEndianWriter2 writer);
}
