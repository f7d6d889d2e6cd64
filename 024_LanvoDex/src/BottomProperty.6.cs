/*
 * Declares the bottom offset property over OffsetValue. Its constructors pass PropertyType.Bottom
 * to the base with either terms or a value; CreateInstance returns a blank instance and
 * CreateDefault wraps OffsetValue.lfj().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BottomProperty : CssProperty<OffsetValue>
{
    internal BottomProperty(CssTerm owner, IList<CssTerm> terms)
        : base(PropertyType.Bottom, owner, terms)
    {
    }
    internal BottomProperty(OffsetValue value)
        : base(PropertyType.Bottom, value)
    {
    }
    private BottomProperty()
    {
    }
    protected override CssProperty<OffsetValue> CreateInstance()
    {
        return new BottomProperty();
    }
    public static BottomProperty CreateDefault()
    {
        return new BottomProperty(OffsetValue.lfj());
    }
}
