/*
 * CSS expression that is either a default marker or a reference to an attribute name read from an
 * attribute keyword token, and renders itself back to text in one of those two forms.
 */
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents an attribute value.
/// </summary>
internal class AttributeValue : CssExpression
{
    private string _name;
    private bool _isDefault;

    /// <summary>
    /// Empty-token default. _name is never set here, so GetAttributeName returns null.
    /// </summary>
    internal AttributeValue() : base(Token.CreateEmpty())
    {
        _isDefault = true;
    }

    internal AttributeValue(Token token) : base(token)
    {
        // The none keyword gives the same default state as the parameterless constructor, with no
        // name.
        if (token.Kind == TokenType.KeywordNone)
        {
            _isDefault = true;
            return;
        }
        // Any kind other than none or the attribute keyword is rejected.
        if (token.Kind != TokenType.KeywordAttribute)
        {
            throw new UnexpectedTokenException(token);
        }

        // The keyword token's text is tokenized again into Ident tokens. The name is the value of
        // the token reached after two MoveNext calls.
        TokenStream tokens = CssValues.CreateAnyOf(token.Value, new TokenType[] { TokenType.Ident });
        tokens.MoveNext();
        tokens.MoveNext();
        _name = tokens.Current.Value;
    }

    protected override string BuildText()
    {
        StringBuilder sb = new StringBuilder();
        // Default values append fixed text, while named values insert the attribute name into a
        // format string.
        if (IsDefault())
        {
            sb.Append(PdfNamedAction.b("", 17));
        }
        else
        {
            sb.AppendFormat(PdfNamedAction.b("", 17), GetAttributeName());
        }
        return sb.ToString();
    }

    /// <summary>
    /// Creates the default value.
    /// </summary>
    public static AttributeValue CreateDefault()
    {
        return new AttributeValue();
    }

    /// <summary>
    /// Gets a value indicating whether this is the default value.
    /// </summary>
    public bool IsDefault()
    {
        return _isDefault;
    }

    /// <summary>
    /// Gets the attribute name.
    /// </summary>
    public string GetAttributeName()
    {
        return _name;
    }
}
