/*
 * Pairs a property type tag with a BorderImageSliceValue, built from CSS terms, from a ready
 * value, or from the default that CreateDefaultSlice takes from BorderImageSliceValue.sxh();
 * CreateEmpty hands the base class a blank instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents sliced image sizes that are used for border images (CSS 3).
/// </summary>
internal class BorderImageSliceProperty : PropertyBase<BorderImageSliceValue>
{
    internal BorderImageSliceProperty(CssTerm name, IList<CssTerm> values)
        : base(PropertyType.BorderImageSlice, name, values)
    { }


    internal BorderImageSliceProperty(BorderImageSliceValue value)
        : base(PropertyType.BorderImageSlice, value)
    { }

    internal override BorderImageSliceValue CreateValue(IList<CssTerm> values)
    {
        // An empty term list throws instead of producing an empty value, and any non-empty list
        // goes whole to BorderImageSliceValue.
        if (values.Count == 0)
        {
            throw new CssParseException(imk());
        }
        return new BorderImageSliceValue(values);
    }

    private BorderImageSliceProperty()
    { }

    protected override PropertyBase<BorderImageSliceValue> CreateEmpty()
    {
        return new BorderImageSliceProperty();
    }


    [System.Runtime.CompilerServices.SpecialName]
    public static BorderImageSliceProperty CreateDefaultSlice()
    {
        return new BorderImageSliceProperty(BorderImageSliceValue.sxh());
    }
}
