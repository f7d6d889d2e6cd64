/*
 * Holds a font weight as one of three forms: none, a keyword mapped to Rest, or a parsed length.
 * The constructor sorts the token by type into one of three private SetValue overloads. RenderText
 * reads the flags in a fixed order: none first, then a set length, and otherwise the Rest keyword.
 */
using System;
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontWeightProperty : CssValueNode
{
    private CssLength _weight;
    private Rest _rest;
    private bool _isNone;
    private bool _isSet;

    internal FontWeightProperty(CssToken token)
        : base(token)
    {
        var type = token.Type();
        if (type == TokenType.KeywordNone)
        {
            // Only the none keyword sets _isNone. The Rest and length overloads leave it false.
            SetValue(true);
        }
        else if (type == TokenType.KeywordMedium)
        {
            SetValue(CssValueRegistry.GetConverter<Rest>().ParseValue(token));
        }
        else
        {
            // The four strength keywords share the Rest converter with medium. Any other token
            // type is parsed as a length.
            switch(type)
            {
                case TokenType.KeywordXWeak:
                case TokenType.KeywordWeak:
                case TokenType.KeywordStrong:
                case TokenType.KeywordXStrong:
                    SetValue(CssValueRegistry.GetConverter<Rest>().ParseValue(token));
                    break;
                default:
                    // The length path is the only one that sets _isSet, which is what HasValue
                    // reports.
                    SetValue(CssLength.Create(new CssLengthParser(false).Parse(token)));
                    break;
            }
        }
    }

    internal FontWeightProperty()
        : base(CssToken.CreateEmpty())
    {
        // The parameterless form marks the weight as none. CreateNone uses it.
        _isNone = true;
    }

    protected override string RenderText()
    {
        var sb = new StringBuilder();
        // None is checked before HasValue, so a none weight never prints a length or Rest value.
        if (IsNone())
            sb.Append(Specification.NONE);
        else if (HasValue())
            sb.Append(GetWeight().ToString());
        else
            sb.Append(CssValueRegistry.GetConverter<Rest>().FormatValue(GetRest()));

        return sb.ToString();
    }

    public static FontWeightProperty CreateNone()
    {
        return new FontWeightProperty();
    }

    public CssLength GetWeight()
    {
        return _weight;
    }

    private void SetValue(CssLength weight)
    {
        _weight = weight;
        _isSet = true;
    }

    public Rest GetRest()
    {
        return _rest;
    }

    private void SetValue(Rest rest)
    {
        _rest = rest;
        _isSet = false;
    }

    public bool IsNone()
    {
        return _isNone;
    }

    private void SetValue(bool none)
    {
        _isNone = none;
        _isSet = false;
    }

    public bool HasValue()
    {
        return _isSet;
    }
}
