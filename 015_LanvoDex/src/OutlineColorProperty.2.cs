/*
 * Parses outline-color into a ColorSelector from one value: the invert keyword keeps only its
 * token, and any other token must be read as a CssColor by StyleValueReader or parsing fails. The
 * reader's priority is copied onto the property first.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class OutlineColorProperty : TypedStyleProperty<ColorSelector>
{
    internal OutlineColorProperty(TokenReader value, IList<TokenReader> values)
        : base(PropertyType.OutlineColor, value, values)
    {
    }

    internal OutlineColorProperty(ColorSelector outlineColor)
        : base(PropertyType.OutlineColor, outlineColor)
    {
    }

    private OutlineColorProperty()
    {
    }

    internal override ColorSelector TypedValue(IList<TokenReader> values)
    {
        SingleValueReader val = new SingleValueReader(GetSourceToken(), values);
        val.Parse();
        this.SetPriority(val.GetPriority());
        var first = val.GetValueToken();

        var type = val.GetValueToken().GetTokenType();
        switch (type)
        {
            case TokenType.KeywordInvert:
                {
                    // Invert carries no CssColor, so the selector is built from the token alone;
                    // this is the same constructor CreateDefault uses with an empty token.
                    return new ColorSelector(val.GetValueToken());
                }
            default:
                {
                    var c = default(CssColor);
                    if (new StyleValueReader().TryParse(first, out c))
                    {
                        return new ColorSelector(first, c);
                    }

                    // A token that StyleValueReader cannot read as a color raises
                    // CssParseException at that token.
                    throw new CssParseException(first);
                }
        }
    }

    /// <summary>
    /// 获取结果处理实体。
    /// </summary>
    protected override TypedStyleProperty<ColorSelector> CreateInstance()
    {
        return new OutlineColorProperty();
    }

    public static OutlineColorProperty CreateDefault()
    {
        return new OutlineColorProperty(new ColorSelector(TokenReader.CreateEmpty()));
    }
}
