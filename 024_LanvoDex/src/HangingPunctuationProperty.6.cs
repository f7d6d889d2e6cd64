/*
 * Defines the hanging-punctuation property as a HangingPunctuation keyword value. No ParseValue
 * override appears here, so token parsing is whatever CssProperty<HangingPunctuation> does. The
 * default is None.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class HangingPunctuationProperty : CssProperty<HangingPunctuation>
{
    #region 实例构造函数
    internal HangingPunctuationProperty(CssToken token, IList<CssToken> tokens) : base(PropertyType.HangingPunctuation, token, tokens)
    {
    }

    internal HangingPunctuationProperty(HangingPunctuation value) : base(PropertyType.HangingPunctuation, value)
    {
    }

    private HangingPunctuationProperty()
    {
    }
    #endregion
    #region 方法
    /// <summary>
    /// The return type shows the stored value is a CssKeywordValue&lt;HangingPunctuation&gt;; the
    /// private constructor gives the base a blank instance.
    /// </summary>
    protected override CssPropertyBase2<CssKeywordValue<HangingPunctuation>> CreateInstance()
    {
        return new HangingPunctuationProperty();
    }

    #endregion
    #region 静态属性
    public static HangingPunctuationProperty CreateDefault
    {
        get
        {
            return new HangingPunctuationProperty(HangingPunctuation.None);
        }
    }
    #endregion
}
