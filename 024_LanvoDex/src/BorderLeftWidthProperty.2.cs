/// <summary>
/// Models border-left-width as a PropertyBase over LengthValue, built either from a name token plus
/// values or from a ready LengthValue. CreateInitial and CreateAlternate wrap the matching
/// LengthValue factories.
/// </summary>
internal class BorderLeftWidthProperty : PropertyBase<LengthValue>
{
    internal BorderLeftWidthProperty(ComponentValue2 nameToken, System.Collections.Generic.IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderLeftWidth, nameToken, values) { }
    internal BorderLeftWidthProperty(LengthValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderLeftWidth, value) { }
    private BorderLeftWidthProperty() { }
    /// <summary>
    /// Gives the base class a blank instance of this concrete type through the private constructor.
    /// </summary>
    protected override PropertyBase<LengthValue> CreateNew()
    {
        return new BorderLeftWidthProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    static public BorderLeftWidthProperty CreateInitial()
    {
        return
        new BorderLeftWidthProperty(LengthValue.CreateInitial());
    }
    [System.Runtime.CompilerServices.SpecialName]
    static public BorderLeftWidthProperty CreateAlternate()
    {
        return
        new BorderLeftWidthProperty(LengthValue.CreateAlternate());
    }
}
