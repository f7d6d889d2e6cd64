/*
 * Binds the height property type to a LengthValue, built either from parsed tokens or from a ready
 * value, and offers a default factory.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class HeightProperty : CssProperty<LengthValue>
{
    internal HeightProperty(ComponentValue2 token, IList<ComponentValue2> tokenList) : base(PropertyType.Height, token, tokenList) { }
    internal HeightProperty(LengthValue value) : base(PropertyType.Height, value) { }
    private HeightProperty() { }
    protected override CssProperty<LengthValue> buildFactoryInstance()
    {
        return new HeightProperty();
    }
    /// <summary>
    /// Each call creates a new property wrapping LengthValue's default instance.
    /// </summary>
    public static HeightProperty CreateAutoHeight()
    {
        return new HeightProperty(LengthValue.CreateDefaultInstance());
    }
}
