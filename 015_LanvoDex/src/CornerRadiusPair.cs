using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Corner radius pair
/// 
/// 圆角半径对
/// </summary>
internal class CornerRadiusPair : CssValue2
{
    /// <summary>
    /// Horizontal radius
    /// 
    /// 水平半径
    /// </summary>
    private CssLength firstPriority;

    /// <summary>
    /// Vertically radius
    /// 
    /// 垂直半径半径
    /// </summary>
    private CssLength lastPriority;

    /// <summary>
    /// Default construction method
    /// 
    /// 默认构造方法
    /// </summary>
    /// <param name="tokens">Token;标记</param>
    internal CornerRadiusPair(IList<TokenReader> tokens) : base(tokens[0])
    {
        if (tokens.Count != 1)
        {
            if (tokens.Count != 2)
            {
                throw new CssParseException(tokens[2]);
            }

            this.firstPriority = new LengthParser(true).Parse(tokens[0]);
            this.lastPriority = new LengthParser(true).Parse(tokens[1]);

            return;
        }

        this.firstPriority = this.lastPriority = new LengthParser(true).Parse(tokens[0]);
    }

    /// <summary>
    /// Default construction method
    /// 
    /// 默认构造方法
    /// </summary>
    /// <param name="p">Radius;半径</param>
    internal CornerRadiusPair(CssLength p) : base(TokenReader.Create())
    {
        this.lastPriority = this.firstPriority = p;
    }

    /// <summary>
    /// ToString
    /// 
    /// 转换成字符串
    /// </summary>
    /// <returns>String;字符串</returns>
    protected override string BuildText()
    {
        var css = new StringBuilder();
        if (this.firstPriority.Equals(this.lastPriority))
        {
            css.Append(this.firstPriority);
        }
        else
        {
            css.AppendFormat(PdfNamedAction.b("#50v", 3), this.firstPriority, this.lastPriority);
        }

        return css.ToString();
    }

    /// <summary>
    /// Create a radius pair in default value
    /// 
    /// 创建一个半径对实例用默认值
    /// </summary>
    /// <returns>CornerRadiusPair;圆角半径对</returns>
    public static CornerRadiusPair CreateDefault()
    {
        return new CornerRadiusPair(new CssLength(0f, CssUnitType.Number));
    }

    /// <summary>
    /// Get the horizontal radius
    /// 
    /// 取得水平半径
    /// </summary>
    public CssLength GetHorizontalRadius()
    {
        return this.firstPriority;
    }

    /// <summary>
    /// Get the vertical radius
    /// 
    /// 取得垂直半径
    /// </summary>
    public CssLength GetVerticalRadius()
    {
        return this.lastPriority;
    }
}
