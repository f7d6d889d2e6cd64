/*
 * Gives the bottom property a BottomValue on top of ValuePropertyBase, built from a source term
 * with its value terms or from a ready value, with no value parsing overridden here. CreateEmpty
 * returns a blank instance from the private constructor, and CreateInitial wraps
 * BottomValue.kxa().
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
internal class BottomPropertyFactory : ValuePropertyBase<BottomValue>
{
    internal BottomPropertyFactory(CssTerm source, System.Collections.Generic.IList<CssTerm> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Bottom, source, values)
    {
    }
    internal BottomPropertyFactory(BottomValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Bottom, value)
    {
    }
    private BottomPropertyFactory()
        : base()
    {
    }
    protected override ValuePropertyBase<BottomValue> CreateEmpty()
    {
        return new BottomPropertyFactory();
    }
    public static BottomPropertyFactory CreateInitial()
    {
        return new BottomPropertyFactory(BottomValue.kxa());
    }
}
