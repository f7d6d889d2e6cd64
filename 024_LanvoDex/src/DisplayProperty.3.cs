/*
 * Defines the display property on an spr4932 value, built straight from the declaration's tokens,
 * with spr4932.sld as the default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class DisplayProperty : CssPropertyBase2<spr4932>
{
    #region 实例构造函数
    internal DisplayProperty(CssToken token, IList<CssToken> tokens) : base(PropertyType.Display, token, tokens)
    {
    }

    internal DisplayProperty(spr4932 value) : base(PropertyType.Display, value)
    {
    }

    private DisplayProperty()
    {
    }
    #endregion
    #region 方法
    /// <summary>
    /// No checks happen here: the full token list is handed to the spr4932 constructor, so any
    /// rejection of bad input happens there.
    /// </summary>
    internal override spr4932 ParseValue(IList<CssToken> tokens)
    {
        return new spr4932(tokens);
    }

    protected override CssPropertyBase2<spr4932> CreateInstance()
    {
        return new DisplayProperty();
    }
    #endregion
    #region 静态属性
    public static DisplayProperty CreateDefault
    {
        get
        {
            return new DisplayProperty(spr4932.sld());
        }
    }

    #endregion
}
