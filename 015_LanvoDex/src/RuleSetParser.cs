/*
 * Parses a rule body after its introducing token. It steps past that token, requires an opening
 * curly bracket, reads the declarations with a BlockParser, and wraps them in a FontFaceRule.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;

internal class RuleSetParser
{
    private DocumentState state;

    public RuleSetParser(DocumentState state)
    {
        this.state = state;
    }

    public CssRule ParseRuleSet(TokenReader2 reader)
    {
        TokenReader token = reader.Current();
        // If input ends right after the first token, the error is reported at that token; any
        // other wrong next token is reported where it stands.
        if (!reader.MoveNext(true))
        {
            throw new CssParseException(token);
        }
        if (reader.Current().Kind() != TokenType.LeftCurlyBracket)
        {
            throw new CssParseException(reader.Current());
        }
        BlockParser blockParser = new BlockParser(state, true);
        IList<CssDeclaration> declarations = blockParser.ParseDeclarations(reader);
        CssDeclarationSet declarationSet = new CssDeclarationSet();
        declarationSet.AddRange(declarations);
        return new FontFaceRule(declarationSet);
    }
}
