/*
 * Defines the speech-rate property, whose value is either a Number token read as a CssLength or a
 * SpeechRate keyword, with SpeechRateValue.sju as the default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class SpeechRateProperty : CssPropertyBase2<SpeechRateValue>
{
    #region 实例构造函数
    internal SpeechRateProperty(CssToken token, IList<CssToken> tokens) : base(PropertyType.SpeechRate, token, tokens)
    {
    }

    internal SpeechRateProperty(SpeechRateValue value) : base(PropertyType.SpeechRate, value)
    {
    }

    private SpeechRateProperty()
    {
    }
    #endregion
    #region 方法
    /// <summary>
    /// Chooses by the type of the token adlf returns. A Number token goes only to
    /// CssLengthParser(true), and if that fails it throws rather than trying keywords.
    /// </summary>
    internal override SpeechRateValue ParseValue(IList<CssToken> tokens)
    {
        CssExpressionParser parser = new CssExpressionParser(jez(), tokens);
        TokenType type = parser.adlf().yrr();
        if (type == TokenType.Number)
        {
            CssLength length;
            if (new CssLengthParser(true).__n5feceb66ffc86f38d952786c(parser.adlf(), out length))
            {
                return new SpeechRateValue(parser.adlf(), length);
            }
            throw new CssParseException2(parser.adlf());
        }
        // Any non-Number token goes to ValueParser<SpeechRate>, and a token it cannot map throws
        // at that token. Both successful branches keep the source token alongside the parsed
        // CssLength or SpeechRate in SpeechRateValue.
        SpeechRate speechRate;
        if (new ValueParser<SpeechRate>().__n5feceb66ffc86f38d952786c(parser.adlf(), out speechRate))
        {
            return new SpeechRateValue(parser.adlf(), speechRate);
        }
        throw new CssParseException2(parser.adlf());
    }

    protected override CssPropertyBase2<SpeechRateValue> CreateInstance()
    {
        return new SpeechRateProperty();
    }
    #endregion
    #region 静态属性
    public static SpeechRateProperty CreateDefault
    {
        get
        {
            return new SpeechRateProperty(SpeechRateValue.sju());
        }
    }
    #endregion
}
