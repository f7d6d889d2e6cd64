/// <summary>
/// Holds the ObjectPosition property, built either from a ready value or from CSS terms, which
/// BuildValue passes whole into one ObjectPositionValue.
/// </summary>
internal class ObjectPositionProperty : PropertyBase<ObjectPositionValue>
{
    #region 构造方法
 
    private ObjectPositionProperty()
    {
    }
 
    internal ObjectPositionProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> terms)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.ObjectPosition, term, terms)
    {
    }
 
    internal ObjectPositionProperty(ObjectPositionValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.ObjectPosition, value)
    {
    }
    #endregion
    #region 重写方法
 
    internal override ObjectPositionValue BuildValue(System.Collections.Generic.IList<CssTerm> terms)
    {
        // An empty term list fails here before ObjectPositionValue sees it; the exception is built
        // from imk() because there is no term to report.
        if (terms.Count == 0)
        {
            throw new CssParseException(imk());
        }
        return new ObjectPositionValue(terms);
    }
    #endregion

    protected override PropertyBase<ObjectPositionValue> CreateInstance()
    {
        return new ObjectPositionProperty();
    }
    /// <summary>
    /// Returns a new property holding ObjectPositionValue.kxz().
    /// </summary>
    public static ObjectPositionProperty CreateDefault()
    {
        return new ObjectPositionProperty(ObjectPositionValue.kxz());
    }
}
