// Where the HTML/RTF text readers copy text to (PieceTable, EscapeDecoder, StreamParser): whole
// code points or runs of characters, until the sink reports it is full. ChunkStore is the sink.
internal interface ITextSink
{
    bool IsFull();

    void Write(char[] buffer, int offset, int count);

    void Write(int codePoint);
}
