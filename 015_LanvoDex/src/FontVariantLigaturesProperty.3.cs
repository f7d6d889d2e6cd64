/*
 * Models font-variant-ligatures as an enumeration property over FontVariantLigatures, so token
 * parsing is inherited from EnumPropertyBase.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class FontVariantLigaturesProperty : EnumPropertyBase<FontVariantLigatures>
{
    internal FontVariantLigaturesProperty(CssToken item, IList<CssToken> items)
		: base(PropertyType.FontVariantLigatures, item, items)
	{
	}
	
	internal FontVariantLigaturesProperty(FontVariantLigatures item)
		: base(PropertyType.FontVariantLigatures, item)
	{
	}
	
	FontVariantLigaturesProperty()
	{
	}
	
	protected override PropertyBase<StructValueNode<FontVariantLigatures>> CreateDefault()
	{
		return new FontVariantLigaturesProperty();
	}
	
	/// <summary>
	/// Returns a new property holding Normal, whereas CreateDefault returns an instance made
	/// through the private empty constructor with no value passed.
	/// </summary>
	public static FontVariantLigaturesProperty CreateNormal()
	{
		return new FontVariantLigaturesProperty(FontVariantLigatures.Normal);
	}
}
