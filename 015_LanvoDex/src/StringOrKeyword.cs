/*
 * Represents a value that is the keyword normal, the keyword here, or a plain identifier. The
 * token constructor sets exactly one of these forms and returns early, so the two flags never both
 * become true. BuildText checks normal first, then here, and otherwise writes the stored
 * identifier.
 */
using System.Text;

using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class StringOrKeyword : CssExpression
{
    private bool isNormal;
    private bool isHere;
    private string identifier;
    /// <summary>
    /// The parameterless form is normal and has no source token.
    /// </summary>
    internal StringOrKeyword() : base(Token.CreateEmpty())
    {
        isNormal = true;
    }
    internal StringOrKeyword(Token token) : base(token)
    {
        if (token.Kind == TokenType.KeywordNormal)
        {
            isNormal = true;
            return;
        }
        if (token.Kind == TokenType.KeywordHere)
        {
            isHere = true;
            return;
        }
        // Any token that is not one of the two keywords or an identifier is rejected.
        if (token.Kind != TokenType.Ident)
        {
            throw new UnexpectedTokenException(token);
        }
        // identifier stays null for both keyword forms.
        identifier = token.Value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override string BuildText()
    {
        var s = new StringBuilder();
        // Normal returns at once with its fixed text; the here and identifier cases share the
        // return below.
        if (isNormal)
        {
            s.Append(LanvoDex.Actions.PdfNamedAction.b(",= 萄䈈炪", 17));
            return s.ToString();
        }
        if (IsHere())
        {
            s.Append(LanvoDex.Actions.PdfNamedAction.b(",- 萈䈘炦⊂", 17));
        }
        else
        {
            s.Append(identifier);
        }
        return s.ToString();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static StringOrKeyword CreateNormal()
    {
        return new StringOrKeyword();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsNormal()
    {
        return isNormal;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsHere()
    {
        return isHere;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string GetIdentifier()
    {
        return identifier;
    }
}
