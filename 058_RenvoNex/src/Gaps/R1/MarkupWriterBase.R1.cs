// The sink check of the text-sink interface (ITextSink, named CharSink here) that MarkupWriterBase
// implements: a writer never reports itself full. Its twin HtmlEscapingWriter.2 answers the same
// interface member (there ContainerReference.IsActive) with false, whatever its own IsActive says.
internal abstract partial class MarkupWriterBase
{
    bool ITextSink.IsFull()
    {
        return false;
    }
}
