/*
 * Holds the text orientation property, built either from parsed tokens or straight from a
 * TextOrientation value, and offers a ready-made MixedRight instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TextOrientationProperty : CssProperty<TextOrientation> {
    internal TextOrientationProperty(ComponentValue token, IList<ComponentValue> relatedTokens) : base(PropertyType.TextOrientation, token, relatedTokens) {
    }

    internal TextOrientationProperty(TextOrientation value) : base (PropertyType.TextOrientation, value) {
    }

    private TextOrientationProperty() {
    }

    protected override ComponentFactory<PropertyValue<TextOrientation>> CreateFactory() {
        return new TextOrientationProperty();
    }
    
    /// <summary>
    /// Uses the value constructor, so no tokens are involved.
    /// </summary>
    public static TextOrientationProperty CreateMixedRight() {
        return new TextOrientationProperty(TextOrientation.MixedRight);
    }
}
