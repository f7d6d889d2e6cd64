/*
 * Defines the grid-row-span property, whose value is a single integer token wrapped in CssValue4.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class GridRowSpanProperty : CssPropertyBase2<CssValue4>
{
    #region 实例构造函数
    internal GridRowSpanProperty(CssToken token, IList<CssToken> tokens) : base(PropertyType.GridRowSpan, token, tokens)
    {
    }
    #endregion

    /// <summary>
    /// Private, so only this class builds an instance from a ready value; CreateDefault does so
    /// with CssValue4.jgr.
    /// </summary>
    private GridRowSpanProperty(CssValue4 value) : base(PropertyType.GridRowSpan, value)
    {
    }

    private GridRowSpanProperty()
    {
    }
    #region 方法
    /// <summary>
    /// Accepts only an Integer token from the parser's adlf. A number of another type, a keyword or
    /// anything else throws at that token.
    /// </summary>
    internal override CssValue4 ParseValue(IList<CssToken> tokens)
    {
        CssExpressionParser parser = new CssExpressionParser(jez(), tokens);
        TokenType type = parser.adlf().yrr();
        if (type == TokenType.Integer)
        {
            return new CssValue4(parser.adlf());
        }
        throw new CssParseException2(parser.adlf());
    }

    protected override CssPropertyBase2<CssValue4> CreateInstance()
    {
        return new GridRowSpanProperty();
    }
    #endregion
    #region 静态属性
    internal static GridRowSpanProperty CreateDefault
    {
        get
        {
            return new GridRowSpanProperty(CssValue4.jgr());
        }
    }
    #endregion
}
