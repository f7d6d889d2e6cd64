// ReSharper disable UseObjectOrCollectionInitializer

using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Height property holding a single HeightValue. It is built either from parsed tokens or from a
/// ready value, tagged PropertyType.Height in both cases.
/// </summary>
internal class HeightProperty : PropertyBase<HeightValue>
{
    internal HeightProperty(CssToken token, IList<CssToken> tokens)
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

    /// <summary>
    /// Returns a bare instance from the private parameterless constructor, with no type or value
    /// given to the base.
    /// </summary>
    protected override PropertyBase<HeightValue> CreateEmpty()
    {
        return new HeightProperty();
    }

    /// <summary>
    /// Default is the auto value from HeightValue.CreateAuto.
    /// </summary>
    public static HeightProperty CreateDefault()
    {
        return new HeightProperty(HeightValue.CreateAuto());
    }
}
