internal class ParsingOptions
{
    #region Variables

    static ParsingOptions instance;
#if LANVODEX_015_CSS_TOKENIZER // TokenReader2 (a CSS tokenizer) is held nowhere; no built file calls Tokenizer()
    static TokenReader2 tokenizer;
#endif
    internal enum ParsingStrictness
    {
        Strict,
        Tolerant
    }

    ParsingStrictness strictness;
    #endregion

    #region Ctors

    static ParsingOptions()
    {
        instance = new ParsingOptions();
#if LANVODEX_015_CSS_TOKENIZER // TokenReader2 (a CSS tokenizer) is held nowhere; no built file calls Tokenizer()
        tokenizer = new TokenReader2();
#endif
    }

    #endregion

    #region Properties

    public static ParsingOptions Instance()
    {
        return instance;
    }

    public int Version()
    {
        return 3;
    }

    public ParsingStrictness Strictness()
    {
        return strictness;
    }                

    public void Strictness(ParsingStrictness value)
    {
        strictness = value;
    }

#if LANVODEX_015_CSS_TOKENIZER // TokenReader2 (a CSS tokenizer) is held nowhere; no built file calls Tokenizer()
    public TokenReader2 Tokenizer()
    {
        return tokenizer;
    }
#endif

    #endregion
}
