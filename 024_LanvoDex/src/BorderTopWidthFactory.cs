/*
 * Gives border-top-width a BorderWidthValue on top of ValuePropertyBase, built from a source term
 * with its value terms or from a ready value, and overrides no value parsing here. CreateEmpty
 * returns a blank instance from the private constructor, and CreateInitial wraps
 * BorderWidthValue.nri().
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
internal class BorderTopWidthFactory : ValuePropertyBase<BorderWidthValue>
{
    internal BorderTopWidthFactory(CssTerm source, System.Collections.Generic.IList<CssTerm> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopWidth, source, values)
    {
    }
    internal BorderTopWidthFactory(BorderWidthValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopWidth, value)
    {
    }
    private BorderTopWidthFactory()
        : base()
    {
    }
    protected override ValuePropertyBase<BorderWidthValue> CreateEmpty()
    {
        return new BorderTopWidthFactory();
    }
    public static BorderTopWidthFactory CreateInitial()
    {
        return new BorderTopWidthFactory(BorderWidthValue.nri());
    }
}
