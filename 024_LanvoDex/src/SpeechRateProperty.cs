using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

#region SpeechRateProperty

internal class SpeechRateProperty : TypedCssProperty<SpeechRateValue>
{
    #region constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="SpeechRateProperty"/> class.
    /// </summary>
    /// <param name="source">The source token.</param>
    /// <param name="values">The source token list.</param>
    internal SpeechRateProperty(CssTokenReader source, IList<CssTokenReader> values)
        : base(PropertyType.SpeechRate, source, values)
    {

    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SpeechRateProperty"/> class.
    /// </summary>
    /// <param name="value">The value.</param>
    internal SpeechRateProperty(SpeechRateValue value)
        : base(PropertyType.SpeechRate, value)
    {

    }

    /// <summary>
    /// Prevents a default instance of the <see cref="SpeechRateProperty"/> class from being created.
    /// </summary>
    private SpeechRateProperty()
    {

    }
    #endregion


    internal override SpeechRateValue ParseValue6(IList<CssTokenReader> values)
    {
        var scanner = new TokenReader(GetSource(), values);
        TokenType type = scanner.Current().GetTokenType();

        switch (type)
        {
            default:
                SpeechRate sr2;
                if (new ValueTypeResolver<SpeechRate>().TryParse(scanner.Current(), out sr2))
                {
                    return new SpeechRateValue(scanner.Current(), sr2);
                }
                else
                {
                    throw new UrlParseException(scanner.Current());
                }
            case TokenType.Number:
                ComputedLength numVal;
                if (new NumberParser2(true).TryParse(scanner.Current(), out numVal))
                {
                    return new SpeechRateValue(scanner.Current(), numVal);
                }
                else
                {
                    throw new UrlParseException(scanner.Current());
                }
        }
    }

    #region prototype

    protected override TypedCssProperty<SpeechRateValue> CreateInstance()
    {
        return new SpeechRateProperty();
    }

    #endregion

    #region static method

    public static SpeechRateProperty Default()
    {
        return new SpeechRateProperty(SpeechRateValue.Default());
    }

    #endregion
}

#endregion
