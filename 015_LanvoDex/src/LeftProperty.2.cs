/*
 * Left offset property that reuses BottomValue as its value type. It overrides no ParseValue, so
 * token handling is inherited from PropertyBase. CreateInitial uses BottomValue.CreateDefault().
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class LeftProperty : PropertyBase<BottomValue>
{
    internal LeftProperty(CssToken A_0, IList<CssToken> A_1)
      : base(PropertyType.Left, A_0, A_1)
    {
    }

    internal LeftProperty(BottomValue A_0)
      : base(PropertyType.Left, A_0)
    {
    }

    private LeftProperty()
    {
    }

    protected override PropertyBase<BottomValue> CreateProperty()
    {
        return new LeftProperty();
    }

    public static LeftProperty CreateInitial()
    {
        return new LeftProperty(BottomValue.CreateDefault());
    }
}
