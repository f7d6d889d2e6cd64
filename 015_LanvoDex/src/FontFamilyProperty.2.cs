/*
 * Parses font-family into a FamilyNameList, dropping comma separators so that only the names
 * remain. A third constructor pairs the property token with a ready-made FamilyNameList.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class FontFamilyProperty : PropertyBase<FamilyNameList>
{
    internal FontFamilyProperty(CssToken item, IList<CssToken> items)
		: base(PropertyType.FontFamily, item, items)
	{
	}
	
	internal FontFamilyProperty(FamilyNameList item)
		: base(PropertyType.FontFamily, item)
	{
	}
	
    internal FontFamilyProperty(CssToken item, FamilyNameList def)
		: base(PropertyType.FontFamily, item, def)
	{
	}
	
	FontFamilyProperty ()
	{
	}
	
	internal override FamilyNameList ParseValue(IList<CssToken> items)
	{
		// An empty token list is rejected with the owner token before any names are read.
		if (items.Count == 0)
		{
			throw new CssUnexpectedTokenException(GetOwner());
		}
		
		((List<CssToken>)items).RemoveAll (a => a.Type() == TokenType.Comma);
		// By this point, commas have been removed in place from the caller's list. That list must
		// be a List<CssToken> for the cast above to work. For example, a, comma, b leaves a and b.
		return new FamilyNameList (items);
	}
	
	protected override PropertyBase<FamilyNameList> CreateDefault()
	{
		return new FontFamilyProperty();
	}
	
	public static FontFamilyProperty CreateInitial()
	{
		return new FontFamilyProperty(FamilyNameList.CreateInitial());
	}
}
