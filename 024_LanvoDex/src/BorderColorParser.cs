/*
 * Expands a border-color shorthand into four per-side colour declarations, one for each of the
 * top, right, bottom and left edges, each holding a single term. AddSideProperties,
 * CreateDefaultProperties and CreateEmpty override AnimationParserBase members. The first appends
 * to the caller's DeclarationList and returns it, the second builds a new list, and the third
 * returns a blank instance made with the private constructor.
 */
using LanvoDex.General.Paper.Css.Model;

internal class BorderColorParser:AnimationParserBase
{
	internal BorderColorParser(CssTerm name,System.Collections.Generic.IList< CssTerm > terms) : base(PropertyType.BorderColor,name,terms)
	{}
	private BorderColorParser()
	{}
	protected override DeclarationList AddSideProperties( System.Collections.Generic.IList< CssTerm > terms, DeclarationList declarations )
	{
		// The term count picks the case. One to four terms each add exactly four declarations, in
		// top, right, bottom, left order, so the passed-in list comes back with four more entries.
		switch( terms.Count )
		{
			case 4:
			{
				declarations.Add(new BorderTopColorProperty(izz(),new CssTerm[]{terms[0]}));
				declarations.Add(new BorderRightColorProperty(izz(),new CssTerm[]{terms[2]}));
				declarations.Add(new BorderBottomColorProperty(izz(),new CssTerm[]{terms[3]}));
				declarations.Add(new BorderLeftColorProperty(izz(),new CssTerm[]{terms[1]}));
				break;
			}
			case 3:
			{
				declarations.Add(new BorderTopColorProperty(izz(),new CssTerm[]{terms[0]}));
				declarations.Add(new BorderRightColorProperty(izz(),new CssTerm[]{terms[2]}));
				declarations.Add(new BorderBottomColorProperty(izz(),new CssTerm[]{terms[1]}));
				declarations.Add(new BorderLeftColorProperty(izz(),new CssTerm[]{terms[1]}));
				break;
			}
			case 2:
			{
				declarations.Add(new BorderTopColorProperty(izz(),new CssTerm[]{terms[0]}));
				declarations.Add(new BorderRightColorProperty(izz(),new CssTerm[]{terms[0]}));
				declarations.Add(new BorderBottomColorProperty(izz(),new CssTerm[]{terms[1]}));
				declarations.Add(new BorderLeftColorProperty(izz(),new CssTerm[]{terms[1]}));
				break;
			}
			case 1:
			{
				// A single term, such as one colour, is copied to all four sides.
				declarations.Add(new BorderTopColorProperty(izz(),new CssTerm[]{terms[0]}));
				declarations.Add(new BorderRightColorProperty(izz(),new CssTerm[]{terms[0]}));
				declarations.Add(new BorderBottomColorProperty(izz(),new CssTerm[]{terms[0]}));
				declarations.Add(new BorderLeftColorProperty(izz(),new CssTerm[]{terms[0]}));
				break;
			}
			// No terms, or more than four, is a parse error, and nothing is added to the list
			// before the throw.
			case 0:
			{
				throw new CssParseException(izz());
			}
			default:
			{
				throw new CssParseException(izz());
			}
		}
		return declarations;
	}
	protected override DeclarationList CreateDefaultProperties()
	{
		DeclarationList declarations;
		// Unlike AddSideProperties, this does not append to a caller's list. It builds a fresh one
		// holding one default declaration per side, in the same top, right, bottom, left order.
		declarations = new DeclarationList();
		declarations.Add(BorderTopColorProperty.lpt());
		declarations.Add(BorderRightColorProperty.aepv());
		declarations.Add(BorderBottomColorProperty.ahbm());
		declarations.Add(BorderLeftColorProperty.asrw());
		return declarations;
	}
	protected override PropertyBase< IPropertyValue > CreateEmpty()
	{
		return new BorderColorParser();
	}
}
