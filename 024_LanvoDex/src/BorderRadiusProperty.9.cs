/*
 * Expands the border-radius shorthand into four corner declarations. BuildDeclarations splits the
 * terms at one slash into horizontal and vertical radii and limits each side to four. It fills
 * each side out to four with ExpandToFour and pairs the values per corner in top-left, top-right,
 * bottom-right, bottom-left order. Without a slash the horizontal list serves both sides.
 * CreateDeclarations supplies the four corners' static defaults.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderRadiusProperty : ShorthandPropertyBase
{
	internal BorderRadiusProperty(CssTerm nameTerm, IList<CssTerm> valueTerms)
		: base(PropertyType.BorderRadius, nameTerm, valueTerms)
	{
	}

	private BorderRadiusProperty()
	{
	}

	protected override CssDeclarationList BuildDeclarations(IList<CssTerm> terms, CssDeclarationList declarations)
	{
		if (terms.Count == 0)
			throw new CssParseException(ivk());
		
		IList<CssTerm> horizontal = new List<CssTerm>();
		IList<CssTerm> vertical = new List<CssTerm>();
		
		bool beforeSlash = true;
		foreach (CssTerm item in terms)
		{
			if (item.xnz() == TokenType.OperatorDevide)
			{
				// Only the first slash is allowed; it switches the later terms to the vertical
				// list, and a second slash throws.
				if (beforeSlash)
					beforeSlash = false;
				else
					throw new CssParseException(item);
				continue;
			}
			
			if (beforeSlash)
				horizontal.Add(item);
			else
				vertical.Add(item);
		}
		
		// These limits are checked before expansion because CopyTo into a four-slot array would
		// throw on a fifth term.
		if (horizontal.Count > 4)
			throw new CssParseException(horizontal[4]);
		if (vertical.Count > 4)
			throw new CssParseException(vertical[4]);
		
		horizontal = ExpandToFour(horizontal);
		
		if (vertical.Count == 0)
			vertical = horizontal;
		else
			vertical = ExpandToFour(vertical);
		
		// Example: "10px 20px / 5px" gives horizontal 10,20,10,20 and vertical 5,5,5,5, so
		// top-right gets 20px and 5px.
		declarations.Add(new CornerRadiusTopLeft(ivk(), new CssTerm[] { horizontal[0], vertical[0] }));
		declarations.Add(new CornerRadiusTopRight(ivk(), new CssTerm[] { horizontal[1], vertical[1] }));
		declarations.Add(new CornerRadiusBottomRight(ivk(), new CssTerm[] { horizontal[2], vertical[2] }));
		declarations.Add(new CornerRadiusBottomLeft(ivk(), new CssTerm[] { horizontal[3], vertical[3] }));
		
		return declarations;
	}

	/// <summary>
	/// Fills four slots in side order: one value repeats four times, two become a,b,a,b, three
	/// become a,b,c,b, and four stay as given.
	/// </summary>
	private static IList<CssTerm> ExpandToFour(IList<CssTerm> values)
	{
		CssTerm[] result = new CssTerm[4];
		values.CopyTo(result, 0);
		
		switch (values.Count)
		{
			case 1:
				CssTerm first;
				result[1] = result[2] = result[3] = first = values[0];
				result[1] = first;
				break;
			
			case 2:
				result[2] = values[0];
				result[3] = values[1];
				break;
			
			case 3:
				result[3] = values[1];
				break;
		}
		
		return result;
	}

	protected override CssDeclarationList CreateDeclarations()
	{
		CssDeclarationList declarations = new CssDeclarationList();
		declarations.Add(CornerRadiusTopLeft.aleo());
		declarations.Add(CornerRadiusTopRight.rro());
		declarations.Add(CornerRadiusBottomRight.ajjk());
		declarations.Add(CornerRadiusBottomLeft.ajjl());
		return declarations;
	}

	protected override CssPropertyBase<IPropertyBase> CreateFactory()
	{
		return new BorderRadiusProperty();
	}
}
