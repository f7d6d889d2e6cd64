/// <summary>
/// Holds the JustifyContent property as an enum value, with parsing from terms handled by
/// EnumProperty; CreateInstance returns a blank instance through the private constructor for the
/// base class.
/// </summary>
internal class JustifyContentProperty : EnumProperty<LanvoDex.General.Paper.Css.Model.JustifyContent>
{
    #region 构造方法
 
    internal JustifyContentProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> terms)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.JustifyContent, term, terms)
    {
    }
 
    internal JustifyContentProperty(LanvoDex.General.Paper.Css.Model.JustifyContent value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.JustifyContent, value)
    {
    }
 
    private JustifyContentProperty()
    {
    }
    #endregion
    #region 重写
 
    protected override PropertyBase<EnumValue<LanvoDex.General.Paper.Css.Model.JustifyContent>> CreateInstance()
    {
        return new JustifyContentProperty();
    }
    #endregion
    #region 公共方法
 
    /// <summary>
    /// Builds a property already set to FlexStart, through the value constructor rather than from
    /// parsed terms.
    /// </summary>
    public static JustifyContentProperty CreateFlexStart()
    {
        return new JustifyContentProperty(LanvoDex.General.Paper.Css.Model.JustifyContent.FlexStart);
    }
    #endregion
}
