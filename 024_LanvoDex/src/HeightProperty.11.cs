/*
 * Binds a HeightValue to the Height property type, built either from tokens or from a ready value.
 * CreateInstance returns a fresh instance made by the private constructor.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;

internal class HeightProperty
    : ComponentFactory<HeightValue>
{
    internal HeightProperty(ComponentValue token, IList<ComponentValue> tokens)
        : base(PropertyType.Height, token, tokens)
    {
    }

    internal HeightProperty(HeightValue value)
        : base(PropertyType.Height, value)
    {
    }

    private HeightProperty()
    {
    }

    protected override ComponentFactory<HeightValue> CreateInstance()
    {
        return new HeightProperty();
    }

    /// <summary>
    /// Wraps HeightValue.CreateDefault, so no tokens are parsed.
    /// </summary>
    public static HeightProperty CreateDefault()
    {
        return new HeightProperty(HeightValue.CreateDefault());
    }
}
