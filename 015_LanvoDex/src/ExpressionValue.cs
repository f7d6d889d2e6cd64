using System.Text;
using LanvoDex.Actions;

/// <summary>
/// Represents a value that is either a length or a keyword.
/// </summary>
internal class ExpressionValue : CssExpression
{
    private readonly CssLength _length;
    private readonly bool _isKeyword;

    internal ExpressionValue(Token token, CssLength length) : base(token)
    {
        _length = length;
        _isKeyword = false;
    }

    internal ExpressionValue(Token token) : base(token)
    {
        _isKeyword = true;
    }

    /// <summary>
    /// Gets the length.
    /// </summary>
    public CssLength GetExpression()
    {
        return _length;
    }

    /// <summary>
    /// Gets a value indicating whether this value is the keyword.
    /// </summary>
    public bool HasExpression()
    {
        return _isKeyword;
    }

    protected override string BuildText()
    {
        StringBuilder sb = new StringBuilder();
        if (!HasExpression())
        {
            sb.Append(GetExpression());
        }
        else
        {
            sb.Append(PdfNamedAction.b("", 12));
        }
        return sb.ToString();
    }

    /// <summary>
    /// Creates the keyword value.
    /// </summary>
    public static ExpressionValue Create()
    {
        return new ExpressionValue(Token.CreateEmpty());
    }
}
