// Rule hook of the mail-merge template engine (NamedNode), outside the build with it; nothing else implements or calls it.
#if RENVONEX_TEMPLATES
internal interface IRuleApplier
{
    /// <summary>
    /// Both flags are ref parameters, so the caller sees any value an implementation assigns to
    /// them, including a change to only one of them.
    /// </summary>
    void Apply(RuleContext context, NamedNode node, ref bool handled, ref bool stop);
    void Apply(RuleContext context, NamedNode node, string value);
}
#endif

// The restart interface of the converter chain: when the reader finds that the input encoding was wrong it asks its downstream
// steps CanReset() and, if so, Reset()s them to run again from the start; Flush() gives up that chance (after it no restart).
// The implementers named the pair HasPending/Restart (Tokenizer), DoesBufferEndWithDoubleEOL/Reset (HtmlWriter), IsActive/Reset
// (EncodingStreamWriter) and __n5fe../__nd47.. (TokenStreamReader, TextFormatWriter.cs); StreamTextReader calls CanReset()/Reset().
internal interface IFlushable
{
    bool CanReset();

    void Flush();

    void Reset();
}

internal interface ILookupService
{
    IRemoteEntity Lookup(string key);
}

internal interface ITextScanner
{
    /// <summary>
    /// The position is a ref parameter, so the caller's index moves by however much the
    /// implementation advances it.
    /// </summary>
    bool Scan(char current, char[] buffer, ref int position, int length);
    byte[] Scan(out byte marker);
    bool Scan();
    bool Scan(char current);
}
