/*
 * Parses a clip declaration into a ClipValue. Evaluate examines only the first term. The auto
 * keyword makes all four sides auto, each sharing that one token. A shape term has its text
 * re-tokenized, with lengths as the number type, and is read as four entries in the order top,
 * right, bottom, left. Each entry is either auto or must pass NumericParser, otherwise a
 * ParseException names the failing token; Default yields the all-auto value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Summary description for ClipProperty
/// </summary>
internal class ClipProperty : CssProperty<ClipValue>
{
    internal ClipProperty(CssTerm token, IList<CssTerm> values)
        : base(PropertyType.Clip, token, values)
    { }

    internal ClipProperty(ClipValue generatedValue) : base(PropertyType.Clip, generatedValue) { }
    private ClipProperty() : base() { }

    internal override ClipValue Evaluate(IList<CssTerm> values)
    {
        CssTerm locationToken;
        ClipValue result;
        NumericValue number;
        // An empty list cannot be evaluated, so the property term itself is reported.
        if (values.Count == 0)
        {
            throw new ParseException(GetPropertyTerm());
        }
        locationToken = values[0];
        if (locationToken.GetTokenType() == TokenType.KeywordAuto)
        {
            result = new ClipValue();
            result.SetTop(locationToken);
            result.SetRight(locationToken);
            result.SetBottom(locationToken);
            result.SetLeft(locationToken);
            return result;
        }
        // A first term that is neither auto nor a shape is rejected; terms after the first are not
        // examined.
        if (locationToken.GetTokenType() != TokenType.KeywordShape)
        {
            throw new ParseException(GetPropertyTerm());
        }
        result = new ClipValue();
        // The shape text becomes its own token stream; each side below calls MoveNext and then
        // reads Current, so four entries are consumed and anything after the fourth is left
        // unread.
        TokenReader input = TokenSequence.CreateInput(locationToken.GetText(), TokenSequence.NumberType.Length);
        input.MoveNext();
        TokenType value = input.Current().GetTokenType();
        // For example, an auto entry goes to SetTop(term), which marks the side auto without
        // parsing a number, while a length that passes Validate is stored together with its term.
        if (value != TokenType.KeywordAuto)
        {
            if (new NumericParser().Validate(input.Current(), out number))
            {
                result.SetTop(input.Current(), number);
            }
            else
            {
                throw new ParseException(input.Current());
            }
        }
        else
        {
            result.SetTop(input.Current());
        }

        // The same steps repeat for the right side; the reader only moves forward, so the sides
        // must stay in this order.
        input.MoveNext();
        value = input.Current().GetTokenType();
        if (value != TokenType.KeywordAuto)
        {
            if (new NumericParser().Validate(input.Current(), out number))
            {
                result.SetRight(input.Current(), number);
            }
            else
            {
                throw new ParseException(input.Current());
            }
        }
        else
        {
            result.SetRight(input.Current());
        }

        input.MoveNext();
        value = input.Current().GetTokenType();
        if (value != TokenType.KeywordAuto)
        {
            if (new NumericParser().Validate(input.Current(), out number))
            {
                result.SetBottom(input.Current(), number);
            }
            else
            {
                throw new ParseException(input.Current());
            }
        }
        else
        {
            result.SetBottom(input.Current());
        }

        input.MoveNext();
        value = input.Current().GetTokenType();
        if (value != TokenType.KeywordAuto)
        {
            if (new NumericParser().Validate(input.Current(), out number))
            {
                result.SetLeft(input.Current(), number);
            }
            else
            {
                throw new ParseException(input.Current());
            }
        }
        else
        {
            result.SetLeft(input.Current());
        }
        return result;
    }
    protected override CssProperty<ClipValue> CreateInstance()
    {
        return new ClipProperty();
    }
    /// <summary>
    /// Creates an instance of ClipProperty
    /// </summary>
    /// <remarks>This is a default initializer</remarks>
    public static ClipProperty Default()
    {
        return new ClipProperty(ClipValue.Default());
    }
}
