/*
 * Wraps FloatOffsetValue as the FloatOffset value property; parsing hands the whole token list to
 * the FloatOffsetValue constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

class FloatOffsetProperty : ValueProperty<FloatOffsetValue>
{
    internal FloatOffsetProperty(TokenReader name, IList<TokenReader> tokens)
        : base(PropertyType.FloatOffset, name, tokens)
    {
    }

    internal FloatOffsetProperty(FloatOffsetValue value)
        : base(PropertyType.FloatOffset, value)
    {
    }

    private FloatOffsetProperty()
    {
    }

    internal override FloatOffsetValue Parse(IList<TokenReader> tokens)
    {
        return new FloatOffsetValue(tokens);
    }

    /// <summary>
    /// Builds through the private constructor, which gives the base no type or value.
    /// </summary>
    protected override ValueProperty<FloatOffsetValue> CreateInstance()
    {
        return new FloatOffsetProperty();
    }

    /// <summary>
    /// Each call returns a new property object, so callers never share one property instance.
    /// </summary>
    public static FloatOffsetProperty CreateDefault()
    {
        return new FloatOffsetProperty(FloatOffsetValue.Default());
    }
}
