/*
 * Holds the perspective property as a FontSizeAdjustValue. Unlike the enum-based properties, it
 * parses its own terms through ParseValue. CreateEmpty supplies a blank instance, and
 * CreateDefault wraps FontSizeAdjustValue.ixd().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PerspectiveProperty : CssPropertyBase<FontSizeAdjustValue>
{
    internal PerspectiveProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.Perspective, term, terms)
    {
    }

    internal PerspectiveProperty(FontSizeAdjustValue value) : base(PropertyType.Perspective, value)
    {
    }

    private PerspectiveProperty()
    {
    }

    /// <summary>
    /// The terms are read by a PerspectiveFunction built with this property's ivk() value. The
    /// function's accw() result becomes the stored value.
    /// </summary>
    internal override FontSizeAdjustValue ParseValue(IList<CssTerm> terms)
    {
        PerspectiveFunction function = new PerspectiveFunction(ivk(), terms);
        return new FontSizeAdjustValue(function.accw());
    }

    protected override CssPropertyBase<FontSizeAdjustValue> CreateEmpty()
    {
        return new PerspectiveProperty();
    }

    public static PerspectiveProperty CreateDefault()
    {
        return new PerspectiveProperty(FontSizeAdjustValue.ixd());
    }
}
