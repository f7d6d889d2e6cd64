/*
 * Binds the max-width property type to a MaxWidthValue, built from tokens or from a ready value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MaxWidthProperty : CssProperty<MaxWidthValue>
{
    internal MaxWidthProperty(ComponentValue2 token, IList<ComponentValue2> tokenList) : base(PropertyType.MaxWidth, token, tokenList) { }
    internal MaxWidthProperty(MaxWidthValue value) : base(PropertyType.MaxWidth, value) { }
    private MaxWidthProperty() { }
    /// <summary>
    /// Returns a valueless instance from the private constructor.
    /// </summary>
    protected override CssProperty<MaxWidthValue> buildFactoryInstance()
    {
        return new MaxWidthProperty();
    }
    /// <summary>
    /// Each call builds a new property around MaxWidthValue's default instance.
    /// </summary>
    public static MaxWidthProperty CreateInitialWidth()
    {
        return new MaxWidthProperty(MaxWidthValue.CreateDefaultInstance());
    }
}
