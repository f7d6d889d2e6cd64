/*
 * Reads the RestAfter and RestBefore values of a pseudo-element style through the base ᜀ lookup.
 * Each call passes that property's own default, RestAfterProperty.Initial or TopProperty2.ᜁ, to
 * the lookup.
 */
using LanvoDex.General.Paper.Css.Model;

internal class RotationAccessor : CssPropertyContainer {
    internal RotationAccessor(PseudoElementStyle style)
        : base(style) {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CssValue2 RestAfterValue() {
        return this.ᜀ<RestAfterProperty>(PropertyType.RestAfter, RestAfterProperty.Initial()).Value();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CssValue2 RestBeforeValue() {
        return this.ᜀ<TopProperty2>(PropertyType.RestBefore, TopProperty2.ᜁ()).Value();
    }
}
