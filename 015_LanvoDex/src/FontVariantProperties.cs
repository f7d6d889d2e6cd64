/*
 * Exposes the resolved font-variant values of one element style as plain values. Each getter asks
 * the base resolver for a typed property, passing a newly created default instance on every call.
 * It then unwraps the result. Caps, ligatures, numeric and position call Value() and then read
 * .Value. East Asian reads two .Value properties. Alternates stops after one .Value and returns
 * the FontVariantAlternatesValue itself.
 */
using LanvoDex.General.Paper.Css.Model;

internal class FontVariantProperties : PropertyResolverBase
{
	internal FontVariantProperties(ElementStyle A_0) : base(A_0)
	{
	}

	public FontVariantCaps FontVariantCaps
	{
		get
		{
			return base.Resolve<FontVariantCapsProperty>(PropertyType.FontVariantCaps, FontVariantCapsProperty.CreateNormalFontVariantCaps()).Value().Value;
		}
	}

	public FontVariantEastAsian FontVariantEastAsian
	{
		get
		{
			return base.Resolve<FontVariantEastAsianProperty>(PropertyType.FontVariantEastAsian, FontVariantEastAsianProperty.CreateDefault()).Value.Value;
		}
	}

	public FontVariantLigatures FontVariantLigatures
	{
		get
		{
			return base.Resolve<FontVariantLigaturesProperty>(PropertyType.FontVariantLigatures, FontVariantLigaturesProperty.CreateInitial()).Value().Value;
		}
	}

	public FontVariantNumeric FontVariantNumeric
	{
		get
		{
			return base.Resolve<FontVariantNumericProperty>(PropertyType.FontVariantNumeric, FontVariantNumericProperty.CreateNormalFontVariantNumeric()).Value().Value;
		}
	}

	public FontVariantPosition FontVariantPosition
	{
		get
		{
			return base.Resolve<FontVariantPositionProperty>(PropertyType.FontVariantPosition, FontVariantPositionProperty.Create()).Value().Value;
		}
	}

	public FontVariantAlternatesValue FontVariantAlternates
	{
		get
		{
			return base.Resolve<FontVariantAlternatesProperty>(PropertyType.FontVariantAlternates, FontVariantAlternatesProperty.CreateDefault()).Value;
		}
	}
}
