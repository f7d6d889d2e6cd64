using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

class FontVariantCapsProperty: EnumProperty<FontVariantCaps>
{
    /// <summary>
    /// Constructor using a <see cref="IList{TokenReader}"/> as a list of values.
    /// </summary>
    internal FontVariantCapsProperty(TokenReader A_0, IList<TokenReader> A_1)
        : base(PropertyType.FontVariantCaps, A_0, A_1)
    {
    }

    /// <summary>
    /// Constructor using the <see cref="FontVariantCaps"/> as a semantic value.
    /// </summary>
    internal FontVariantCapsProperty(FontVariantCaps A_0)
        : base(PropertyType.FontVariantCaps, A_0)
    {
    }

    private FontVariantCapsProperty()
    {
    }

    /// <summary>
    /// Returns an uninitialized <see cref="FontVariantCapsProperty"/> used to generate the default value.
    /// </summary>
    protected override TypedStyleProperty<EnumPropertyValue<FontVariantCaps>> CreateInstance()
    {
        return new FontVariantCapsProperty();
    }

    /// <summary>
    /// Returns an <see cref="FontVariantCapsProperty"/> whose the semantic value equals <see cref="FontVariantCaps.Normal"/>.
    /// </summary>
    public static FontVariantCapsProperty Normal()
    {
        return new FontVariantCapsProperty(FontVariantCaps.Normal);
    }
}
