/*
 * Reports whether the token at the given index is an important marker. An index out of range
 * yields false rather than throwing.
 */
using System.Collections.Generic;

internal class ImportantChecker
{
    public static bool IsImportant(System.Collections.Generic.IList<Token> tokens, int index)
    {
        return index >= 0 && index < tokens.Count && tokens[index].Kind == LanvoDex.General.Paper.Css.Parser.TokenType.Important;
    }
    public ImportantChecker()
    {
    }
}
