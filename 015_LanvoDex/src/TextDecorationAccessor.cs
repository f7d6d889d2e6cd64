/*
 * Reads values from a pseudo-element style through the base ᜀ lookup, supplying a default for each
 * property type. ResolvedColor builds its default from ᜉ().grz(). It then turns the stored color
 * value into a Color with ColorBuilder and ᜉ().
 */
using System.Drawing;
using System.Windows;
using LanvoDex.General.Paper.Css.Model;

internal class TextDecorationAccessor : CssPropertyContainer {
    internal TextDecorationAccessor(PseudoElementStyle style)
        : base(style) {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Color ResolvedColor() {
        ColorPropertyValue colorValue = this.ᜀ<sprᩉ>(sprᩉ.ᜀ(ᜉ().grz())).Value();
        return new ColorBuilder(colorValue.ᜂ(), ᜉ()).ᜀ();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public sprᡐ ComputedStyle() {
        return this.ᜀ<spr᭑>(spr᭑.ᜁ()).Value();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public sprᰵ ComputedValue() {
        return this.ᜀ<acr>(acr.ᜁ()).Value();
    }
}
