/*
 * Gives constructors to properties whose value is a struct held in a StructValueNode. A bare value
 * is wrapped with an empty token, so the token carries no source text.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal abstract class EnumPropertyBase<TValue> : PropertyBase<StructValueNode<TValue>> where TValue : struct
{
    internal EnumPropertyBase(PropertyType type, CssToken token, IList<CssToken> tokens)
        : base(type, token, tokens)
    { }

    internal EnumPropertyBase(PropertyType type, StructValueNode<TValue> value)
        : base(type, value)
    { }

    internal EnumPropertyBase(PropertyType type, TValue value)
        : this(type, new StructValueNode<TValue>(CssToken.CreateEmpty(), value))
    { }

    protected EnumPropertyBase()
    { }
}
