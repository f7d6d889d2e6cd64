/// <summary>
/// Returns byte-array chunks by index, either directly or through an index table. When indices is
/// set, GetChunk(i) returns chunks[indices[i + offset]], so with an offset of 2, index 0 reads
/// indices[2]. Initialize can replace all three fields later.
/// </summary>
internal class ChunkTable
{
    public ChunkTable()
    {
    }

    public ChunkTable(byte[][] chunks, int[] indices, int offset)
    {
        this.Initialize(chunks, indices, offset);
    }

    public void Initialize(byte[][] chunks, int[] indices, int offset)
    {
        this.chunks = chunks;
        this.indices = indices;
        this.offset = offset;
    }

    public byte[] GetChunk(int index)
    {
        return (this.indices != null) ? this.chunks[this.indices[index + this.offset]] : this.chunks[index];
    }

    private byte[][] chunks;

    private int[] indices;

    private int offset;
}
