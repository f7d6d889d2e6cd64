/*
 * Height property whose value is a BottomValue, built either from parsed tokens or from a ready
 * value. CreateDefault wraps BottomValue.ktf(), and CreateEmpty supplies a blank instance to the
 * base class.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class HeightProperty : PropertyBase<BottomValue>
{
    internal HeightProperty(CssToken token, IList<CssToken> values) : base(PropertyType.Height, token, values)
    {
    }

    internal HeightProperty(BottomValue value) : base(PropertyType.Height, value)
    {
    }

    private HeightProperty()
    {
    }

    protected override PropertyBase<BottomValue> CreateEmpty()
    {
        return new HeightProperty();
    }

    public static HeightProperty CreateDefault()
    {
        return new HeightProperty(BottomValue.ktf());
    }
}
