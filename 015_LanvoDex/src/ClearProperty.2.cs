/*
 * Enumerated clear property over ClearType. Parsing is left to EnumPropertyBase, CreateProperty
 * gives the base class a blank instance, and CreateInitial starts at ClearType.None.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class ClearProperty : EnumPropertyBase<ClearType>
{
    internal ClearProperty(CssToken A_0, IList<CssToken> A_1)
      : base(PropertyType.Clear, A_0, A_1)
    {
    }

    internal ClearProperty(ClearType A_0)
      : base(PropertyType.Clear, A_0)
    {
    }

    private ClearProperty()
    {
    }

    protected override PropertyBase<StructValueNode<ClearType>> CreateProperty()
    {
        return new ClearProperty();
    }

    public static ClearProperty CreateInitial()
    {
        return new ClearProperty(ClearType.None);
    }
}
