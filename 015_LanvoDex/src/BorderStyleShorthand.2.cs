/*
 * Expands the border-style shorthand into four per-side style longhands using the CSS one-to-four
 * value rule. Expand uses the value count to choose which token each longhand receives, wraps each
 * token in a single-element array and appends all four longhands to the supplied list.
 * CreateDefaultList gives their initial values instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderStyleShorthand : CompositeProperty
{

	internal BorderStyleShorthand(CssToken tokenDecl, IList<CssToken> d)
        : base(PropertyType.BorderStyle, tokenDecl, d)
	{
	}

	private BorderStyleShorthand()
	{
	}

	/// <summary>
	/// One (TBRL)				-->	ALL
	/// Two (TB) (RL)
	/// Three (T) (RL) (B)
	/// Four  (T) (R) (B) (L)
	/// </summary>
	protected override DeclarationList Expand(IList<CssToken> values, DeclarationList declss)
	{
		// Each longhand gets exactly one token. For example, with the three values dotted solid
		// double, BorderStyleDeclaration gets dotted, left and right get solid, and bottom gets
		// double.
		switch (values.Count)
		{
			case 1:
                declss.Add(new BorderStyleDeclaration(GetOwner(), new CssToken[] { values[0] }));
                declss.Add(new BorderBottomStyleDeclaration(GetOwner(), new CssToken[] { values[0] }));
                declss.Add(new BorderLeftStyleProperty(GetOwner(), new CssToken[] { values[0] }));
                declss.Add(new BorderRightStyleProperty(GetOwner(), new CssToken[] { values[0] }));
                break;

            // For example, solid dashed gives solid to BorderStyleDeclaration and bottom, and
            // dashed to left and right.
            case 2: // Top Bottom, Right Left
                declss.Add(new BorderStyleDeclaration(GetOwner(), new CssToken[] { values[0] }));
                declss.Add(new BorderBottomStyleDeclaration(GetOwner(), new CssToken[] { values[0] }));
                declss.Add(new BorderLeftStyleProperty(GetOwner(), new CssToken[] { values[1] }));
                declss.Add(new BorderRightStyleProperty(GetOwner(), new CssToken[] { values[1] }));
                break;

            case 3: // Top, Right-Left, Bottom
                declss.Add(new BorderStyleDeclaration(GetOwner(), new CssToken[] { values[0] }));
                declss.Add(new BorderBottomStyleDeclaration(GetOwner(), new CssToken[] { values[2] }));
                declss.Add(new BorderLeftStyleProperty(GetOwner(), new CssToken[] { values[1] }));
                declss.Add(new BorderRightStyleProperty(GetOwner(), new CssToken[] { values[1] }));
                break;

            // Values follow the order given in the summary, so index 1 goes to the right longhand
            // and index 3 to the left.
            case 4: // Top, Right, Bottom, Left
                declss.Add(new BorderStyleDeclaration(GetOwner(), new CssToken[] { values[0] }));
                declss.Add(new BorderBottomStyleDeclaration(GetOwner(), new CssToken[] { values[2] }));
                declss.Add(new BorderLeftStyleProperty(GetOwner(), new CssToken[] { values[3] }));
                declss.Add(new BorderRightStyleProperty(GetOwner(), new CssToken[] { values[1] }));
                break;

            // Zero values, or more than four, are rejected against the declaration, because the
            // count alone selects the mapping.
            default:
                throw new CssUnexpectedTokenException(GetOwner());
		}
		return declss;
	}


	/// <summary>
	/// Holds the same four longhands that Expand produces, so either path yields a full set of
	/// sides.
	/// </summary>
	protected override DeclarationList CreateDefaultList()
	{
		DeclarationList decls = new DeclarationList();
		decls.Add(BorderStyleDeclaration.CreateInitial());
		decls.Add(BorderBottomStyleDeclaration.CreateInitial());
		decls.Add(BorderLeftStyleProperty.CreateInitial());
		decls.Add(BorderRightStyleProperty.CreateInitial());
		return decls;
	}


	protected override PropertyBase<PropertyValue> CreateInstance()
	{
		return new BorderStyleShorthand();
	}
}
