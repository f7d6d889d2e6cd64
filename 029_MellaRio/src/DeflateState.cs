/// <summary>
/// Holds the input and output byte buffers, read and write positions, bit buffer state and level
/// for one Deflater. The output buffer is the input size plus 10 bytes per 32768-byte step plus 10
/// more, so 65536 gives 65566. Both buffers are handed to the compressor.
/// </summary>
internal class DeflateState
{
    public byte[] InputBuffer;
    public byte[] OutputBuffer;
    public int InputPosition;
    public int Level;
    public int OutputPosition;
    public int BitBuffer;
    public int BitCount;
    public Deflater Compressor;
    public DeflateState(int bufferSize, ResolveResult resolveResult, BlockTable2 blockTable, int level)
    {
        this.InputBuffer = new byte[bufferSize];
        int num = bufferSize + (bufferSize / 32768 + 1) * 5 * 2;
        this.OutputBuffer = new byte[num];
        this.Compressor = new Deflater();
        this.Compressor.arbf(resolveResult, false);
        this.Compressor.arar = this.OutputBuffer;
        this.Compressor.aran = this.InputBuffer;
        this.Level = level;
    }
}
