// One entry of a rule's keyword list in LexerTables (MessageParts.Parts()): the attribute kind it
// matches, the property code it sets and the selector that turns the value into an Operand.
// TokenStreamReader reads them as kcc() (kind), kcd() (code) and kce() (selector).
internal struct KeywordEntry
{
    private readonly ContentType2 kind;
    private readonly ushort code;
    private readonly ResultSelector selector;

    internal KeywordEntry(ContentType2 kind, int code, ResultSelector selector)
    {
        this.kind = kind;
        this.code = (ushort)code;
        this.selector = selector;
    }

    internal ContentType2 kcc()
    {
        return kind;
    }

    internal ushort kcd()
    {
        return code;
    }

    internal ResultSelector kce()
    {
        return selector;
    }
}
