/*
 * Reads a font face block. It steps past the current token and requires a left curly bracket, then
 * parses the declarations from there and wraps them in a CssStyleOwner inside a DeclarationBlock.
 */
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Parses the declaration block of a font face rule.
/// </summary>
internal class FontFaceParser
{
    #region Fields

    private readonly ReportBuilder _fact;

    #endregion

    #region ctor

    public FontFaceParser(ReportBuilder fact)
    {
        _fact = fact;
    }

    #endregion

    #region Methods

    public IFontDescriptor ParseBlock(CssTokenEnumerator tokens)
    {
        CssTokenReader start = tokens.GetCurrent();

        // With no next token the error points at the start token, while a next token that is not a
        // brace is reported itself.
        if (!tokens.AdvanceToken(true))
            throw new UrlParseException(start);

        if (tokens.GetCurrent().GetTokenType() != TokenType.LeftCurlyBracket)
            throw new UrlParseException(tokens.GetCurrent());

        var parser = new DeclarationListParser(_fact, true);
        var declarations = parser.Parse(tokens);

        var owner = new CssStyleOwner();
        owner.SetDeclarations(declarations);

        return new DeclarationBlock(owner);
    }

    #endregion
}
