/// <summary>
/// Models margin-left as a PropertyBase over LengthValue2, built from a name token and values or
/// from a given LengthValue2. CreateInitial wraps LengthValue2.CreateDefault, and CreateNew returns
/// a blank instance.
/// </summary>
internal class MarginLeftProperty : PropertyBase<LengthValue2>
{
    internal MarginLeftProperty(ComponentValue2 nameToken, System.Collections.Generic.IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.MarginLeft, nameToken, values) { }
    internal MarginLeftProperty(LengthValue2 value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.MarginLeft, value) { }
    private MarginLeftProperty() { }
    protected override PropertyBase<LengthValue2> CreateNew()
    {
        return new MarginLeftProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    static public MarginLeftProperty CreateInitial()
    {
        return
        new MarginLeftProperty(LengthValue2.CreateDefault());
    }
}
