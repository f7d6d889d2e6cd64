/*
 * Holds a Bottom value of type spr5938, built from tokens or from a ready value. CreateDefault
 * seeds it with spr5938.lmn(), and CreateInstance gives the base class a blank copy.
 */
using System.Collections.Generic;

internal class BottomProperty : PropertyBase<spr5938>
{
    internal BottomProperty(CssTokenStream term, IList<CssTokenStream> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Bottom, term, values)
    {
    }

    internal BottomProperty(spr5938 value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Bottom, value)
    {
    }

    private BottomProperty()
    {
    }

    protected override PropertyBase<spr5938> CreateInstance()
    {
        return new BottomProperty();
    }

    public static BottomProperty CreateDefault()
    {
        return new BottomProperty(spr5938.lmn());
    }
}
