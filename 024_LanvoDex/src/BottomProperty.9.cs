/*
 * Models the bottom property as a PropertyBase over BottomValue tagged PropertyType.Bottom, adding
 * only constructors, a blank-instance factory and a Default built from BottomValue.lgw.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class BottomProperty : PropertyBase<BottomValue>
{
    internal BottomProperty(CssValue3 name, IList<CssValue3> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Bottom, name, values)
    {
    }

    internal BottomProperty(BottomValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Bottom, value)
    {
    }

    private BottomProperty()
    {
    }

    protected override PropertyBase<BottomValue> CreateInstance()
    {
        return new BottomProperty();
    }

    [SpecialName]
    public static BottomProperty Default()
    {
        return new BottomProperty(BottomValue.lgw());
    }
}
