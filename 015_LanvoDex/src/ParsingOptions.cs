internal class ParsingOptions
{
    #region Variables

    static ParsingOptions instance;
    static TokenReader2 tokenizer;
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
        tokenizer = new TokenReader2();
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

    public TokenReader2 Tokenizer()
    {
        return tokenizer;
    }

    #endregion
}
