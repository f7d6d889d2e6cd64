/*
 * Ties the FontVariantPosition property type to the FontVariantPosition enum through EnumProperty,
 * adding no parsing of its own. It supplies the constructors, a blank instance for CreateInstance,
 * and CreateInitial, which starts at FontVariantPosition.Normal.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FontVariantPositionProperty : EnumProperty<FontVariantPosition> {
    internal FontVariantPositionProperty(TokenReader nameToken, IList<TokenReader> tokens) : base(PropertyType.FontVariantPosition, nameToken, tokens) {
    }
    internal FontVariantPositionProperty(FontVariantPosition value) : base(PropertyType.FontVariantPosition, value) {
    }
    private FontVariantPositionProperty() {
    }
    protected override TypedStyleProperty<EnumPropertyValue<FontVariantPosition>> CreateInstance() {
        return new FontVariantPositionProperty();
    }
    public static FontVariantPositionProperty CreateInitial() {
        return new FontVariantPositionProperty(FontVariantPosition.Normal);
    }
}
