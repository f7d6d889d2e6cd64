/*
 * Enumerated font-variant-position property over FontVariantPosition. Parsing of tokens is left to
 * EnumPropertyBase. CreateProperty returns a blank instance through the private constructor, and
 * CreateInitial starts at FontVariantPosition.Normal.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class FontVariantPositionProperty : EnumPropertyBase<FontVariantPosition>
{
    internal FontVariantPositionProperty(CssToken A_0, IList<CssToken> A_1)
      : base(PropertyType.FontVariantPosition, A_0, A_1)
    {
    }

    internal FontVariantPositionProperty(FontVariantPosition A_0)
      : base(PropertyType.FontVariantPosition, A_0)
    {
    }

    private FontVariantPositionProperty()
    {
    }

    protected override PropertyBase<StructValueNode<FontVariantPosition>> CreateProperty()
    {
        return new FontVariantPositionProperty();
    }

    public static FontVariantPositionProperty CreateInitial()
    {
        return new FontVariantPositionProperty(FontVariantPosition.Normal);
    }
}
