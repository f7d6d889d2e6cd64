/*
 * Defines the move-to property: ParseValue wraps one token in MoveToValue, and MoveToValue.skq
 * supplies the default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MoveToProperty : CssPropertyBase2<MoveToValue>
{
    #region 实例构造函数
    internal MoveToProperty(CssToken token, IList<CssToken> tokens) : base(PropertyType.MoveTo, token, tokens)
    {
    }

    private MoveToProperty()
    {
    }


    internal MoveToProperty(MoveToValue value) : base(PropertyType.MoveTo, value)
    {
    }
    #endregion
    #region 方法
    /// <summary>
    /// adlh runs before adlf reads the token passed to MoveToValue, so the two calls keep this
    /// order. No type check is made here, so any token type reaches MoveToValue.
    /// </summary>
    internal override MoveToValue ParseValue(IList<CssToken> tokens)
    {
        CssExpressionParser parser = new CssExpressionParser(jez(), tokens);
        parser.adlh();
        return new MoveToValue(parser.adlf());
    }

    protected override CssPropertyBase2<MoveToValue> CreateInstance()
    {
        return new MoveToProperty();
    }
    #endregion
    #region 静态属性
    public static MoveToProperty CreateDefault
    {
        get
        {
            return new MoveToProperty(MoveToValue.skq());
        }
    }
    #endregion
}
