/*
 * Gives the border-image-slice property its value type on top of ValuePropertyBase, built from a
 * source term with its value terms or from a ready value. CreateValue turns the terms into a
 * BorderImageSliceValue, CreateEmpty uses the private constructor, and CreateInitial wraps
 * BorderImageSliceValue.swe().
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
internal class BorderImageSliceFactory : ValuePropertyBase<BorderImageSliceValue>
{
    internal BorderImageSliceFactory(CssTerm source, System.Collections.Generic.IList<CssTerm> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageSlice, source, values)
    {
    }
    internal BorderImageSliceFactory(BorderImageSliceValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageSlice, value)
    {
    }
    private BorderImageSliceFactory()
        : base()
    {
    }

    internal override BorderImageSliceValue CreateValue(System.Collections.Generic.IList<CssTerm> values)
    {
        // An empty term list throws CssParseException instead of producing an empty slice value.
        if (values.Count == 0)
        {
            throw new CssParseException(imf());
        }
        return new BorderImageSliceValue(values);
    }

    protected override ValuePropertyBase<BorderImageSliceValue> CreateEmpty()
    {
        return new BorderImageSliceFactory();
    }
    public static BorderImageSliceFactory CreateInitial()
    {
        return new BorderImageSliceFactory(BorderImageSliceValue.swe());
    }
}
