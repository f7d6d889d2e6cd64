// CharBuilder as the text sink (ITextSink, named CharSink in its declaration): the two writes are its
// AppendChars and its coded single-code-point append, as ChunkStore (its twin) maps them.
internal partial class CharBuilder
{
    void ITextSink.Write(char[] buffer, int offset, int count)
    {
        AppendChars(buffer, offset, count);
    }

    void ITextSink.Write(int codePoint)
    {
        __n5feceb66ffc86f38d952786c(codePoint);
    }
}
