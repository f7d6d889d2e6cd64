/*
 * Base for properties that hold one struct value of type T, forwarding construction to
 * EnumPropertyBase. A raw T value is wrapped in a StructValueNode on an empty token before it
 * reaches the base.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal abstract class PrimitiveProperty<T> : EnumPropertyBase<T> where T : struct
{
    internal PrimitiveProperty(PropertyType property, CssToken unit, IList<CssToken> parts)
        : base(property, unit, parts)
    {}

    internal PrimitiveProperty(PropertyType property, StructValueNode<T> primitive)
        : base(property, primitive)
    {}

    /// <summary>
    /// Chains to the constructor above, so a value given directly has no source token.
    /// </summary>
    internal PrimitiveProperty(PropertyType property, T value)
        : this(property, new StructValueNode<T>(CssToken.CreateEmpty(), value))
    {
    }

    protected PrimitiveProperty()
    {
    }

    private static bool TryParseInt(CssToken token, out int result)
    {
        T num;
        if (!new StructReader<T>().TryRead(token, out num))
        {
            result = 0;
            return false;
        }
        result = (int)(object)num;
        return true;
    }
}
