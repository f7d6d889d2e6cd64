/// <summary>
/// Reports whether the token at the index is an Important token; an index outside the list returns
/// false instead of throwing.
/// </summary>
internal class ImportantCheck
{
    public static bool IsImportantAt(System.Collections.Generic.IList<TokenReader> tokens, int index)
    {
        if (index >= 0 && index < tokens.Count)
        {
            return tokens[index].GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.Important;
        }

        return false;
    }
}
