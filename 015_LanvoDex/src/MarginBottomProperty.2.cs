/*
 * Parses margin-bottom into a LengthOrAutoValue from a single value, which must be either the auto
 * keyword or something LengthParser accepts; as a side effect, TypedValue copies the reader's
 * priority onto the property.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class MarginBottomProperty : TypedStyleProperty<LengthOrAutoValue>
{
    internal MarginBottomProperty(TokenReader value, IList<TokenReader> values)
        : base(PropertyType.MarginBottom, value, values)
    {
    }

    internal MarginBottomProperty(LengthOrAutoValue value)
        : base(PropertyType.MarginBottom, value)
    {
    }

    private MarginBottomProperty()
    {
    }

    internal override LengthOrAutoValue TypedValue(IList<TokenReader> value)
    {
        var val = new SingleValueReader(GetSourceToken(), value);
        val.Parse();
        // Priority is taken from the reader before the value is checked, so it is set even when
        // parsing then throws.
        this.SetPriority(val.GetPriority());

        var type = val.GetValueToken().GetTokenType();
        switch (type)
        {
            case TokenType.KeywordAuto:
                {
                    return new LengthOrAutoValue(val.GetValueToken());
                }
            default:
                {
                    var length = default(CssLength);
                    if (new LengthParser().TryParse(val.GetValueToken(), out length))
                    {
                        return new LengthOrAutoValue(val.GetValueToken(), length);
                    }

                    // Anything that is neither auto nor a length LengthParser can read raises
                    // CssParseException at the value token.
                    throw new CssParseException(val.GetValueToken());
                }
        }
    }

    /// <summary>
    /// 获取结果处理实体。
    /// </summary>
    protected override TypedStyleProperty<LengthOrAutoValue> CreateInstance()
    {
        return new MarginBottomProperty();
    }

    public static MarginBottomProperty CreateDefault()
    {
        // The default is a zero length with unit Number, not auto.
        return new MarginBottomProperty(LengthOrAutoValue.CreateDefault());
    }
}
