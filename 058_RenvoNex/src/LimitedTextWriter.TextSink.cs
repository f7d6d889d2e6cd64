// LimitedTextWriter (the capped text sink PieceTable.ReadString / TextNodeReader fill through WriteTo) as an ITextSink,
// as ChunkStore is: the writes go to its Append methods and IsFull is its limit test. Its base name TextWriterBase is
// the text sink itself (alias in RenamedTypes.Outlook.cs; the twin copy LimitedTextWriter.cs derives from IRefreshableStore,
// which is a CharSink = ITextSink).
internal partial class LimitedTextWriter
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
