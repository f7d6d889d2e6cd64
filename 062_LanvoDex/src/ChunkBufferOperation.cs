/// <summary>
/// Lets a ByteBuffer write into a ChunkBuffer, growing its array by 1000 bytes when space runs out
/// and trimming unused bytes on Close.
/// </summary>
internal class ChunkBufferOperation : ByteBuffer
{
    private ChunkBuffer chunk;

    public ChunkBufferOperation(ChunkBuffer chunk)
    {
        this.chunk = chunk;
    }

    public override void Flush()
    {
        this.Attach(chunk.Data, 0);
    }

    public override bool HasSpace()
    {
        byte[] buffer = ByteArrayUtil.Resize(this.chunk.Data, this.chunk.Length + 1000);
        // Attaches at the old Length, before it grows, so writing continues after bytes already
        // held.
        this.Attach(buffer, this.chunk.Length);
        this.chunk.Data = buffer;
        this.chunk.Length += 1000;
        return true;
    }

    public override void Close()
    {
        // For example, Length 2000 with 300 bytes remaining becomes 1700.
        this.chunk.Length -= this.Remaining();
    }
}
