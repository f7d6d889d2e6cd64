// ChunkStore as an ITextSink: the writes go to its Append methods.
internal partial class ChunkStore
{
    void ITextSink.Write(char[] buffer, int offset, int count)
    {
        AppendChars(buffer, offset, count);
    }

    void ITextSink.Write(int codePoint)
    {
        AppendCodePoint(codePoint);
    }

    bool ITextSink.IsFull()
    {
        return IsFull;
    }
}
