/*
 * Declares the outline offset property, with its value held as a NavIndexValue; Default gives
 * NavIndexValue.Zero through the private value constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Summary description for OutlineOffsetProperty
/// </summary>
internal class OutlineOffsetProperty : CssProperty<NavIndexValue>
{
    /// <summary>
    /// Initializes a new instance of the OutlineOffsetProperty class
    /// </summary>
    internal OutlineOffsetProperty(CssTerm token, IList<CssTerm> values)
        : base(PropertyType.OutlineOffset, token, values)
    { }
    /// <summary>
    /// This constructor is private, so outside code gets a generated value only through Default.
    /// </summary>
    private OutlineOffsetProperty(NavIndexValue generatedValue) : base(PropertyType.OutlineOffset, generatedValue) { }
    private OutlineOffsetProperty() : base() { }
    ///<inheritdoc/>
#pragma warning disable
    internal override NavIndexValue Evaluate(IList<CssTerm> values)
#pragma warning restore
    {
        // The value is the resolver's first term wrapped without a NumericValue, so no number is
        // parsed at this step.
        CssValueResolver v = new CssValueResolver(GetPropertyTerm(), values);
        return new NavIndexValue(v.GetFirstValue());
    }
    ///<inheritdoc/>
    protected override CssProperty<NavIndexValue> CreateInstance()
    {
        return new OutlineOffsetProperty();
    }
    internal static OutlineOffsetProperty Default()
    {
        return new OutlineOffsetProperty(NavIndexValue.Zero());
    }
}
