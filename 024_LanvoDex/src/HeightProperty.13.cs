/// <summary>
/// Holds the Height property, whose value is a single LengthValue; parsing goes through the base
/// class, and CreateDefault wraps the value from LengthValue.kxm().
/// </summary>
internal class HeightProperty : PropertyBase<LengthValue>
{
    #region 构造方法
 
    internal HeightProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> terms)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Height, term, terms)
    {
    }
 
    internal HeightProperty(LengthValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Height, value)
    {
    }
 
    private HeightProperty()
    {
    }
    #endregion
    #region 重写
 
    protected override PropertyBase<LengthValue> CreateInstance()
    {
        return new HeightProperty();
    }
    #endregion

    /// <summary>
    /// Each call builds a new property object.
    /// </summary>
    public static HeightProperty CreateDefault()
    {
        return new HeightProperty(LengthValue.kxm());
    }
}
