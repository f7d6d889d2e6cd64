/// <summary>
/// Models the height property with a BottomValue payload, passing PropertyType.Height to the base
/// from both the term-based and the value-based constructors.
/// </summary>
internal class HeightProperty : ValuePropertyBase<BottomValue>
{
    internal HeightProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> terms)
    : base(LanvoDex.General.Paper.Css.Model.PropertyType.Height, term, terms)
    {
    }
    internal HeightProperty(BottomValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Height, value)
    {
    }
    private HeightProperty()
    {
    }
    /// <summary>
    /// Gives the base a blank instance of this exact type through the private constructor.
    /// </summary>
    protected override ValuePropertyBase<BottomValue> CreateEmpty()
    {
        return new HeightProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static HeightProperty CreateDefault()
    {
        return new HeightProperty(BottomValue.kxa());
    }
}
