// One slot of LexerTables.TokenInfos: the property code a token sets and the mapper that turns the
// token text into an Operand (a default slot has no mapper). TokenStreamReader reads them as
// nbm() (code) and nbn() (mapper).
internal struct TokenInfo
{
    private readonly ushort code;
    private readonly ResultMapper mapper;

    internal TokenInfo(int code, ResultMapper mapper)
    {
        this.code = (ushort)code;
        this.mapper = mapper;
    }

    internal ushort nbm()
    {
        return code;
    }

    internal ResultMapper nbn()
    {
        return mapper;
    }
}
