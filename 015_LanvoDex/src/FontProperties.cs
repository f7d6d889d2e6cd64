using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents the style of font used to draw the text of an element.
/// </summary>
internal class FontProperties : PropertyResolverBase
{
	internal FontProperties(ElementStyle style)
		: base (style)
	{
	}

	public IList<string> FontFamilies
	{
		get
		{
			return this.Resolve<FontFamilyProperty>(PropertyType.FontFamily, FontFamilyProperty.CreateInitial()).Value().ikv();
		}
	}

	public FontSizeValue FontSize
	{
		get
		{
			return this.Resolve<FontSizeProperty>(PropertyType.FontSize, FontSizeProperty.CreateDefault()).Value();
		}
	}

	public LengthOrKeyword FontSizeAdjust
	{
		get
		{
			return this.Resolve<FontSizeAdjustProperty>(PropertyType.FontSizeAdjust, FontSizeAdjustProperty.CreateDefault()).Value().inh();
		}
	}

	public FontStyle FontStyle
	{
		get
		{
			return this.Resolve<FontStyleProperty>(PropertyType.FontStyle, FontStyleProperty.CreateInitial()).Value().ilz();
		}
	}

	public FontVariantProperties FontVariant
	{
		get
		{
			return new FontVariantProperties(Provider);
		}
	}

	/// <summary>
	/// Gets a value indicating the weight (that is, the boldness) of the font to find.
	/// </summary>
	public FontWeightValue FontWeight
	{
		get
		{
			return this.Resolve<FontWeightProperty>(PropertyType.FontWeight, FontWeightProperty.CreateDefault()).Value();
		}
	}

	public FontStretch FontStretch
	{
		get
		{
			return this.Resolve<FontStretchProperty>(PropertyType.FontStretch, FontStretchProperty.DefaultFontStretch).Value.ilz();
		}
	}

	public TextValue FontLanguageOverride
	{
		get
		{
			return this.Resolve<FontLanguageOverrideProperty>(PropertyType.FontLanguageOverride, FontLanguageOverrideProperty.CreateDefault()).Value();
		}
	}
}
