/*
 * Parses two properties from declaration tokens. MaxHeight accepts the none keyword or a length
 * and defaults to OptionalValue.Unset. MarqueePlayCount accepts a non-negative integer or infinite
 * and defaults to NumberProperty.CreateOne. Any other token makes ParseValue throw
 * UnexpectedTokenException carrying the offending token.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class MaxHeightProperty : CssPropertyValue<OptionalValue>
{
    internal MaxHeightProperty(Token expression, IList<Token> original) : base(PropertyType.MaxHeight, expression, original) { }
    internal MaxHeightProperty(OptionalValue length) : base(PropertyType.MaxHeight, length) { }
    private MaxHeightProperty() { }
    /// <summary>
    /// none, or a length.
    /// </summary>
    internal override OptionalValue ParseValue(System.Collections.Generic.IList<Token> tokens)
    {
        DeclarationValues values = new DeclarationValues(Reader(), tokens);
        values.Validate();
        Token token = values.FirstValue;
        // The keyword none is checked first and stored without a length, so it never reaches the
        // length parser.
        if (token.Kind == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone)
        {
            return new OptionalValue(token);
        }
        CssLength length;
        // A token such as 200px that parses as a CssLength is kept together with its parsed
        // length.
        if (new CssValueParser().TryParse(token, out length))
        {
            return new OptionalValue(token, length);
        }
        // Reached when the token is neither none nor a length the parser accepts.
        throw new UnexpectedTokenException(token);
    }

    protected override CssPropertyValue<OptionalValue> CreateInstance()
    {
        return new MaxHeightProperty();
    }
    /// <summary>
    /// Unset is used as the default rather than none or a length.
    /// </summary>
    public static MaxHeightProperty CreateDefault()
    {
        return new MaxHeightProperty(OptionalValue.Unset);
    }
}

internal class MarqueePlayCountProperty : CssPropertyValue<NumberProperty>
{
    internal MarqueePlayCountProperty(Token expression, IList<Token> original) : base(PropertyType.MarqueePlayCount, expression, original) { }
    internal MarqueePlayCountProperty(NumberProperty MarqueePlayCount) : base(PropertyType.MarqueePlayCount, MarqueePlayCount) { }
    private MarqueePlayCountProperty() { }
    internal override NumberProperty ParseValue(IList<Token> expressions)
    {
        DeclarationValues parser = new DeclarationValues(Reader(), expressions);
        // Only the first token's kind decides the branch, and any tokens after it are not read.
        TokenType type = parser.FirstValue.Kind;
        if (type == TokenType.Integer)
        {
            CssLength num = new CssValueParser(true).Parse(parser.FirstValue);
            // Negative counts are rejected: -1 throws, while 0 and 3 are accepted and kept with
            // their parsed value.
            if (num.Value() < 0f)
            {
                throw new UnexpectedTokenException(parser.FirstValue);
            }
            else
            {
                return new NumberProperty(parser.FirstValue, num);
            }
        }
        else if (type == TokenType.KeywordInfinite)
        {
            // The infinite keyword is stored as float.PositiveInfinity with the Number unit, so it
            // compares greater than any finite count.
            return new NumberProperty(parser.FirstValue, new CssLength(float.PositiveInfinity, CssUnitType.Number));
        }
        else
        {
            throw new UnexpectedTokenException(parser.FirstValue);
        }
    }
    protected override CssPropertyValue<NumberProperty> CreateInstance()
    {
        return new MarqueePlayCountProperty();
    }
    public static MarqueePlayCountProperty CreateDefault()
    {
        return new MarqueePlayCountProperty(NumberProperty.CreateOne());
    }
}
