/*
 * Parses a border-image-repeat declaration into a BorderImageRepeatValue that wraps all its terms,
 * or builds the parser from an existing value or the default value.
 */
using LanvoDex.General.Paper.Css.Model;

internal class BorderImageRepeatParser:PropertyBase<BorderImageRepeatValue>
{
	internal BorderImageRepeatParser(CssTerm name,System.Collections.Generic.IList< CssTerm > terms) :base(PropertyType.BorderImageRepeat,name,terms)
	{}
	internal BorderImageRepeatParser(BorderImageRepeatValue value) :base(PropertyType.BorderImageRepeat,value)
	{}
	private BorderImageRepeatParser()
	{}
	internal override BorderImageRepeatValue ParseTokens( System.Collections.Generic.IList< CssTerm > terms )
	{
		// An empty term list is rejected. Any non-empty list is passed whole to the value, and its
		// terms are not checked here.
		if( terms.Count == 0 )
		{
			throw new CssParseException(izz());
		}
		return new BorderImageRepeatValue(terms);
	}
	protected override PropertyBase< BorderImageRepeatValue > CreateEmpty()
	{
		return new BorderImageRepeatParser();
	}
	public static BorderImageRepeatParser CreateDefault()
	{
		return new BorderImageRepeatParser(BorderImageRepeatValue.adcp());
	}
}
