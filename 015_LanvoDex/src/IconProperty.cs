/*
 * Models the icon style property, reusing the background-image value type to hold the values read
 * from its tokens. ForIcon builds a property holding that type's default value.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class IconProperty : TypedStyleProperty<BackgroundImageValue>
{
    private IconProperty()
    {
    }

    internal IconProperty(TokenReader token, IList<TokenReader> tokens) : base(PropertyType.Icon, token, tokens)
    {
    }

    internal IconProperty(BackgroundImageValue value) : base(PropertyType.Icon, value)
    {
    }

    internal override BackgroundImageValue TypedValue(IList<TokenReader> tokens)
    {
        // The value parser is keyed by this property's kind, and its Values list becomes the image
        // value.
        ValueListParser valueListParser = new ValueListParser(this.PropertyKind(), tokens);
        return new BackgroundImageValue(valueListParser.Values());
    }

    protected override TypedStyleProperty<BackgroundImageValue> CreateInstance()
    {
        return new IconProperty();
    }

    [SpecialName]
    public static IconProperty ForIcon()
    {
        return new IconProperty(BackgroundImageValue.CreateDefault());
    }
}
