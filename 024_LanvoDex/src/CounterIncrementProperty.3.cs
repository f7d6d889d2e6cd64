/*
 * Defines the counter-increment property, whose value is an spr1150. ParseValue builds that value
 * from the declaration's tokens, and CreateDefault supplies one when none is declared.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class CounterIncrementProperty : CssPropertyBase2<spr1150>
{
    #region 实例构造函数
    internal CounterIncrementProperty(CssToken token, IList<CssToken> tokens) : base(PropertyType.CounterIncrement, token, tokens)
    {
    }

    private CounterIncrementProperty()
    {
    }

    internal CounterIncrementProperty(spr1150 value) : base(PropertyType.CounterIncrement, value)
    {
    }
    #endregion
    #region 方法
    /// <summary>
    /// Only the token the parser's adlf returns is checked. If it is the none keyword, the result
    /// comes from spr1150.sll, the same factory CreateDefault uses. Otherwise the whole token list
    /// goes to the spr1150 constructor, not the parser's position.
    /// </summary>
    internal override spr1150 ParseValue(IList<CssToken> tokens)
    {
        CssExpressionParser parser = new CssExpressionParser(jez(), tokens);
        if (parser.adlf().yrr() == TokenType.KeywordNone)
        {
            return spr1150.sll();
        }
        return new spr1150(tokens);
    }

    /// <summary>
    /// Gives the base class a blank instance of this exact type through the private constructor.
    /// </summary>
    protected override CssPropertyBase2<spr1150> CreateInstance()
    {
        return new CounterIncrementProperty();
    }
    #endregion
    #region 静态属性
    public static CounterIncrementProperty CreateDefault
    {
        get
        {
            return new CounterIncrementProperty(spr1150.sll());
        }
    }
    #endregion
}
