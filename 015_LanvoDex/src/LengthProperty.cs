using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class LengthProperty : CssExpression
{
    private bool _isAuto;
    private LengthOrKeyword _value;

    internal LengthProperty()
        : base(Token.CreateEmpty())
    {
        _isAuto = true;
    }

    internal LengthProperty(Token parser)
        : base(parser)
    {
        if (parser.Kind == TokenType.KeywordAuto)
        {
            _isAuto = true;
            return;
        }
        SetValue(LengthOrKeyword.FromLength(new CssValueParser(true).Single(parser)));
    }

    /// <summary>
    /// Returns a string equivalent of this instance.
    /// </summary>
    protected override string BuildText()
    {
        StringBuilder styleString = new StringBuilder();
        if (IsAuto())
            styleString.Append(PdfNamedAction.b("ᴩ", 7));
        else
            styleString.Append(Value());
        return styleString.ToString();
    }

    /// <summary>
    /// Creates the property with its initial value.
    /// </summary>
    /// <returns>A new initialized value.</returns>
    internal static LengthProperty CreateDefault()
    {
        return new LengthProperty();
    }

    /// <summary>
    /// Gets a value that determines whether this length is auto.
    /// </summary>
    public bool IsAuto()
    {
        return _isAuto;
    }

    /// <summary>
    /// Gets the value of this length.
    /// </summary>
    public LengthOrKeyword Value()
    {
        return _value;
    }

    private void SetValue(LengthOrKeyword value)
    {
        _value = value;

        _isAuto = false;
    }
}
