/// <summary>
/// Holds the RubyPosition property as an enum value; EnumProperty does the term parsing, and this
/// class only supplies its property type, a blank instance for the base class and one preset.
/// </summary>
internal class RubyPositionProperty : EnumProperty<LanvoDex.General.Paper.Css.Model.RubyPosition>
{
    #region 构造方法
 
    internal RubyPositionProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> terms)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.RubyPosition, term, terms)
    {
    }
 
    internal RubyPositionProperty(LanvoDex.General.Paper.Css.Model.RubyPosition value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.RubyPosition, value)
    {
    }
 
    private RubyPositionProperty()
    {
    }
    #endregion
    #region 重写
 
    protected override PropertyBase<EnumValue<LanvoDex.General.Paper.Css.Model.RubyPosition>> CreateInstance()
    {
        return new RubyPositionProperty();
    }
    #endregion
    #region 公共方法
 
    /// <summary>
    /// Builds a property already set to RubyPosition.Before without parsing any terms.
    /// </summary>
    public static RubyPositionProperty CreateBefore()
    {
        return new RubyPositionProperty(LanvoDex.General.Paper.Css.Model.RubyPosition.Before);
    }
    #endregion
}
