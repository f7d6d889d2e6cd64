// ReSharper disable UseObjectOrCollectionInitializer

using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Max-width property wrapping one MaxWidthValue, built from parsed tokens or a given value and
/// tagged PropertyType.MaxWidth.
/// </summary>
internal class MaxWidthProperty : PropertyBase<MaxWidthValue>
{
    internal MaxWidthProperty(CssToken token, IList<CssToken> tokens)
        : base(PropertyType.MaxWidth, token, tokens)
    {
    }

    internal MaxWidthProperty(MaxWidthValue value)
        : base(PropertyType.MaxWidth, value)
    {
    }

    private MaxWidthProperty()
    {
    }

    /// <summary>
    /// Returns a bare instance from the private parameterless constructor, with no type or value
    /// given to the base.
    /// </summary>
    protected override PropertyBase<MaxWidthValue> CreateEmpty()
    {
        return new MaxWidthProperty();
    }

    /// <summary>
    /// Default is the none value from MaxWidthValue.CreateNone.
    /// </summary>
    public static MaxWidthProperty CreateDefault()
    {
        return new MaxWidthProperty(MaxWidthValue.CreateNone());
    }
}
