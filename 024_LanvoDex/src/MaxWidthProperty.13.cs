/*
 * Binds a LengthValue to the MaxWidth property type, built either from tokens or from a given
 * value. CreateInstance uses the private constructor to make a fresh instance.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;

internal class MaxWidthProperty
    : ComponentFactory<LengthValue>
{
    internal MaxWidthProperty(ComponentValue token, IList<ComponentValue> tokens)
        : base(PropertyType.MaxWidth, token, tokens)
    {
    }

    internal MaxWidthProperty(LengthValue value)
        : base(PropertyType.MaxWidth, value)
    {
    }

    private MaxWidthProperty()
    {
    }

    protected override ComponentFactory<LengthValue> CreateInstance()
    {
        return new MaxWidthProperty();
    }

    /// <summary>
    /// Wraps LengthValue.CreateDefault, so the starting value is whatever that default length is.
    /// </summary>
    public static MaxWidthProperty CreateDefault()
    {
        return new MaxWidthProperty(LengthValue.CreateDefault());
    }
}
