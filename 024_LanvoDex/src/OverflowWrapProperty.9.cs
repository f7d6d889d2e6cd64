/*
 * Ties the OverflowWrap enum to its property type via EnumProperty, with constructors for parsed
 * tokens or a direct value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class OverflowWrapProperty : EnumProperty<OverflowWrap>
{
    internal OverflowWrapProperty(ComponentValue2 token, IList<ComponentValue2> tokenList)
        : base(PropertyType.OverflowWrap, token, tokenList) { }
    internal OverflowWrapProperty(OverflowWrap value)
        : base(PropertyType.OverflowWrap, value) { }
    private OverflowWrapProperty() { }
    /// <summary>
    /// Returns a valueless instance, reachable only through the private constructor.
    /// </summary>
    protected override CssProperty<CssValue2<OverflowWrap>> buildFactoryInstance()
    {
        return new OverflowWrapProperty();
    }
    /// <summary>
    /// Default factory that wraps OverflowWrap.Normal in a new property on every call.
    /// </summary>
    public static OverflowWrapProperty CreateNormal()
    {
        return new OverflowWrapProperty(
            OverflowWrap.Normal);
    }
}
