/*
 * Defines the marks property as a Marks keyword value, leaving parsing to CssProperty<Marks>, with
 * Marks.None as the default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MarksProperty : CssProperty<Marks>
{
    #region 实例构造函数
    internal MarksProperty(CssToken token, IList<CssToken> tokens) : base(PropertyType.Marks, token, tokens)
    {
    }

    internal MarksProperty(Marks value) : base(PropertyType.Marks, value)
    {
    }

    private MarksProperty()
    {
    }
    #endregion
    #region 方法
    /// <summary>
    /// Returns a blank MarksProperty through the private constructor for the base class to fill.
    /// </summary>
    protected override CssPropertyBase2<CssKeywordValue<Marks>> CreateInstance()
    {
        return new MarksProperty();
    }

    #endregion
    #region 静态属性
    public static MarksProperty CreateDefault
    {
        get
        {
            return new MarksProperty(Marks.None);
        }
    }
    #endregion
}
