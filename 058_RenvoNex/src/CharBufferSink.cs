// Output-chain sink of the HTML/RTF/text converters: a step asks the next one whether it still
// holds output, flushes it at the end and resets it between documents. Member names are the ones
// the HtmlWriter/MsoHtmlReader/HtmlRtfConverter implementations use.
// This is IFlushable (Interfaces.cs), the converter chain's restart interface under the other rendering's name
// (WordMarkupConverter implements only CharBufferSink and registers itself through SourceNode.SetListener(IFlushable); same
// three members, HasPendingOutput = CanReset): alias CharBufferSink = IFlushable (RenamedTypes.Mime.cs), this copy kept out.
#if RENVONEX_SINK_COPY
internal interface CharBufferSink
{
    bool HasPendingOutput();

    void Flush();

    void Reset();
}
#endif
