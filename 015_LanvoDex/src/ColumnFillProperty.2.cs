/*
 * Enumerated column-fill property over ColumnFill. Token handling is left to EnumPropertyBase, and
 * CreateProperty returns a blank instance through the private constructor. CreateInitial starts at
 * ColumnFill.Balance.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class ColumnFillProperty : EnumPropertyBase<ColumnFill>
{
    internal ColumnFillProperty(CssToken A_0, IList<CssToken> A_1)
      : base(PropertyType.ColumnFill, A_0, A_1)
    {
    }

    internal ColumnFillProperty(ColumnFill A_0)
      : base(PropertyType.ColumnFill, A_0)
    {
    }

    private ColumnFillProperty()
    {
    }

    protected override PropertyBase<StructValueNode<ColumnFill>> CreateProperty()
    {
        return new ColumnFillProperty();
    }

    public static ColumnFillProperty CreateInitial()
    {
        return new ColumnFillProperty(ColumnFill.Balance);
    }
}
