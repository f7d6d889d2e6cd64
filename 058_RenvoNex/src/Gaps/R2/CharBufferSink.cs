// Output-chain sink of the HTML/RTF/text converters: a step asks the next one whether it still
// holds output, flushes it at the end and resets it between documents. Member names are the ones
// the HtmlWriter/MsoHtmlReader/HtmlRtfConverter implementations use.
internal interface CharBufferSink
{
    bool HasPendingOutput();

    void Flush();

    void Reset();
}
