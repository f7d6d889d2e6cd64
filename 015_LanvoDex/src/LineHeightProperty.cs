using System.Collections.Generic;

internal class LineHeightProperty : CssPropertyValue<ExpressionValue>
{
    internal LineHeightProperty(Token rule, IList<Token> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.LineHeight, rule, values)
    {
    }

    /// <summary>
    /// Wraps an already built expression, with no token parsing.
    /// </summary>
    internal LineHeightProperty(ExpressionValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.LineHeight, value) { }

    private LineHeightProperty() { ; }

    /// <summary>
    /// Lets the base class create a blank instance of this exact type.
    /// </summary>
    /// <summary>
    /// normal, or a length or plain number (a negative percentage is rejected).
    /// </summary>
    internal override ExpressionValue ParseValue(IList<Token> tokens)
    {
        DeclarationValues values = new DeclarationValues(Reader(), tokens);
        values.Validate();
        Token token = values.FirstValue;
        if (token.Kind == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal)
        {
            return new ExpressionValue(token);
        }
        CssLength length;
        if (!new CssValueParser(true).TryParse(token, out length))
        {
            throw new UnexpectedTokenException(token);
        }
        if (length.Unit() == LanvoDex.General.Paper.Css.Model.CssUnitType.Percent && length.Value() < 0f)
        {
            throw new UnexpectedTokenException(token);
        }
        return new ExpressionValue(token, length);
    }

    protected override CssPropertyValue<ExpressionValue> CreateInstance()
    {
        return new LineHeightProperty();
    }
    
    /// <summary>
    /// Return default value
    /// </summary>
    public static LineHeightProperty CreateDefault
    {
        // Returns a new instance on each access.
        get { return new LineHeightProperty(ExpressionValue.Create()); }
    }
}
