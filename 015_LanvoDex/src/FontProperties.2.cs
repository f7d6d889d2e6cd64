/*
 * Gives typed access to the font values of a property context. Each getter asks GetProperty for
 * one PropertyType and passes that property's default instance as the second argument. It then
 * returns the property's Value or a part of it, such as Families, Length or Keyword.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FontProperties : PropertyGroupBase
{
	public IList<string> FontFamilies
	{
		get { return this.GetProperty<FontFamilyProperty>(PropertyType.FontFamily, FontFamilyProperty.Default).Value.Families; }
	}

	public FontSizeValue FontSize
	{
		get { return this.GetProperty<FontSizeProperty>(PropertyType.FontSize, FontSizeProperty.Default).Value; }
	}

	public CssLength FontSizeAdjust
	{
		get { return this.GetProperty<FontSizeAdjustProperty>(PropertyType.FontSizeAdjust, FontSizeAdjustProperty.Default).Value.Length; }
	}

	public FontStyle FontStyle
	{
		get { return this.GetProperty<FontStyleProperty>(PropertyType.FontStyle, FontStyleProperty.Default).Value.Keyword; }
	}

	/// <summary>
	/// Builds a new stack from the context on each access and does not go through GetProperty.
	/// </summary>
	public FontFamilyStack FontFamilyStack
	{
		get { return new FontFamilyStack(GetContext()); }
	}

	public FontWeightValue FontWeight
	{
		get { return this.GetProperty<FontWeightProperty>(PropertyType.FontWeight, FontWeightProperty.Default).Value; }
	}

	public FontStretch FontStretch
	{
		// Unlike the others, this getter passes the CreateNormal instance rather than a Default.
		get { return this.GetProperty<FontStretchProperty>(PropertyType.FontStretch, FontStretchProperty.CreateNormal).Value.Keyword; }
	}

	public FontLanguageOverrideValue FontLanguageOverride
	{
		get { return this.GetProperty<FontLanguageOverrideProperty>(PropertyType.FontLanguageOverride, FontLanguageOverrideProperty.Default).Value; }
	}

	internal FontProperties(PropertyContext context) : base(context)
	{
	}
}
