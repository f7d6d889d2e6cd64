/*
 * Expands the border-width shorthand into four longhand declarations, giving each one of the one
 * to four value tokens supplied. The same four types, in the same order, also supply the defaults
 * through CreateInitial.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderWidthProperty : CompositeProperty
{
	internal BorderWidthProperty(CssToken token, IList<CssToken> values)
		: base(PropertyType.BorderWidth, token, values)
	{
	}

	private BorderWidthProperty()
	{
	}

	protected override DeclarationList ExpandShorthand(IList<CssToken> values, DeclarationList declarations)
	{
		// Zero tokens, like more than four, fail on the owning declaration token.
		if (values.Count == 0)
		{
			throw new CssUnexpectedTokenException(GetOwner());
		}
		if (values.Count == 1)
		{
			// One token t0 goes to all four declarations, each wrapped in its own one-element
			// array and tied to the same owner token.
			declarations.Add(new BorderTopWidthProperty(GetOwner(), new CssToken[1] { values[0] }));
			declarations.Add(new BorderBottomWidthDeclaration(GetOwner(), new CssToken[1] { values[0] }));
			declarations.Add(new BorderBottomWidth2(GetOwner(), new CssToken[1] { values[0] }));
			declarations.Add(new BorderLeftWidth2(GetOwner(), new CssToken[1] { values[0] }));
		}
		else if (values.Count == 2)
		{
			// With t0 t1, BorderTopWidthProperty and BorderBottomWidthDeclaration take t0, and the
			// other two take t1.
			declarations.Add(new BorderTopWidthProperty(GetOwner(), new CssToken[1] { values[0] }));
			declarations.Add(new BorderBottomWidthDeclaration(GetOwner(), new CssToken[1] { values[0] }));
			declarations.Add(new BorderBottomWidth2(GetOwner(), new CssToken[1] { values[1] }));
			declarations.Add(new BorderLeftWidth2(GetOwner(), new CssToken[1] { values[1] }));
		}
		else if (values.Count == 3)
		{
			// With t0 t1 t2, BorderBottomWidthDeclaration takes t2, while BorderBottomWidth2 and
			// BorderLeftWidth2 share t1.
			declarations.Add(new BorderTopWidthProperty(GetOwner(), new CssToken[1] { values[0] }));
			declarations.Add(new BorderBottomWidthDeclaration(GetOwner(), new CssToken[1] { values[2] }));
			declarations.Add(new BorderBottomWidth2(GetOwner(), new CssToken[1] { values[1] }));
			declarations.Add(new BorderLeftWidth2(GetOwner(), new CssToken[1] { values[1] }));
		}
		else if (values.Count == 4)
		{
			// With four tokens, the third goes to BorderBottomWidthDeclaration, the fourth to
			// BorderBottomWidth2 and the second to BorderLeftWidth2.
			declarations.Add(new BorderTopWidthProperty(GetOwner(), new CssToken[1] { values[0] }));
			declarations.Add(new BorderBottomWidthDeclaration(GetOwner(), new CssToken[1] { values[2] }));
			declarations.Add(new BorderBottomWidth2(GetOwner(), new CssToken[1] { values[3] }));
			declarations.Add(new BorderLeftWidth2(GetOwner(), new CssToken[1] { values[1] }));
		}
		else
		{
			throw new CssUnexpectedTokenException(GetOwner());
		}
		// The caller's list is appended to and returned, not replaced.
		return declarations;
	}

	protected override DeclarationList CreateDefaultProperties()
	{
		// A new list is built on each call, so callers never share defaults.
		DeclarationList declarations = new DeclarationList();
		declarations.Add(BorderTopWidthProperty.CreateInitial());
		declarations.Add(BorderBottomWidthDeclaration.CreateInitial());
		declarations.Add(BorderBottomWidth2.CreateInitial());
		declarations.Add(BorderLeftWidth2.CreateInitial());
		return declarations;
	}

	protected override PropertyBase<PropertyValue> CreateInstance()
	{
		return new BorderWidthProperty();
	}
}
