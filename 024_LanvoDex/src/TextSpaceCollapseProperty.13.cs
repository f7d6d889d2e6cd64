/// <summary>
/// Holds the TextSpaceCollapse property as an enum value, with term parsing left to EnumProperty;
/// CreateInstance hands the base class a blank instance from the private constructor.
/// </summary>
internal class TextSpaceCollapseProperty : EnumProperty<LanvoDex.General.Paper.Css.Model.TextSpaceCollapse>
{
    #region 构造方法
 
    internal TextSpaceCollapseProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> terms)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextSpaceCollapse, term, terms)
    {
    }
 
    internal TextSpaceCollapseProperty(LanvoDex.General.Paper.Css.Model.TextSpaceCollapse value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextSpaceCollapse, value)
    {
    }
 
    private TextSpaceCollapseProperty()
    {
    }
    #endregion
    #region 重写
 
    protected override PropertyBase<EnumValue<LanvoDex.General.Paper.Css.Model.TextSpaceCollapse>> CreateInstance()
    {
        return new TextSpaceCollapseProperty();
    }
    #endregion
    #region 公共方法
 
    /// <summary>
    /// Builds a property set to TextSpaceCollapse.Collapse through the value constructor, so no
    /// terms are parsed and no parse error can arise.
    /// </summary>
    public static TextSpaceCollapseProperty CreateCollapsed()
    {
        return new TextSpaceCollapseProperty(LanvoDex.General.Paper.Css.Model.TextSpaceCollapse.Collapse);
    }
    #endregion
}
