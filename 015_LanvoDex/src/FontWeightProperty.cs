/*
 * Parses font weight from either a keyword of the FontWeight enum or a whole number that is one of
 * the nine hundreds from 100 to 900. Any other input throws a CssParseException naming the current
 * token. Default uses FontWeightValue.DefaultWeight().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontWeightProperty : TypedStyleProperty<FontWeightValue>
{
    internal FontWeightProperty(TokenReader reader, IList<TokenReader> tokens)
        : base(PropertyType.FontWeight, reader, tokens)
    {
    }

    internal FontWeightProperty(FontWeightValue value)
        : base(PropertyType.FontWeight, value)
    {
    }

    private FontWeightProperty()
    {
    }

    internal override FontWeightValue TypedValue(IList<TokenReader> tokens)
    {
        var stream = new ValueTokenStream(PropertyName(), tokens);
        stream.Read();

        // Keywords are tried first, so a keyword never reaches the numeric checks.
        if (new EnumParser<FontWeight>().TryParse(stream.Current(), out var keyword))
        {
            ((StyleProperty)this).SetImportant(stream.Important());
            return new FontWeightValue(stream.Current(), keyword);
        }

        // Tokens that are neither a keyword nor a number token are rejected before any integer
        // parse.
        if (stream.Current().Type() != TokenType.Number)
            throw new CssParseException(stream.Current());

        // int.TryParse accepts whole numbers only, so a number token such as 400.5 fails here and
        // throws.
        if (!int.TryParse(stream.Current().Text(), out var number))
            throw new CssParseException(stream.Current());

        ((StyleProperty)this).SetImportant(stream.Important());

        // The important flag is already recorded at this point. For example, 700 returns a value,
        // while 450 sets the flag and then still reaches the throw below.
        switch (number)
        {
            case 100:
            case 200:
            case 300:
            case 400:
            case 500:
            case 600:
            case 700:
            case 800:
            case 900:
                return new FontWeightValue(stream.Current(), number);
        }

        throw new CssParseException(stream.Current());
    }

    protected override TypedStyleProperty<FontWeightValue> CreateInstance()
    {
        return new FontWeightProperty();
    }

    public static FontWeightProperty Default()
    {
        return new FontWeightProperty(FontWeightValue.DefaultWeight());
    }
}
