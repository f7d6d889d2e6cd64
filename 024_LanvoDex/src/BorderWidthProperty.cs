/*
 * Expands a border-width shorthand into four per-side width declarations. Expand picks which of
 * one to four terms goes to each side, following the usual CSS top, right, bottom, left order, and
 * appends the side properties to the list it is given. CreateDefaults builds the same four sides
 * from each side's own default, and CreateEmpty supplies a blank instance through the private
 * constructor.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// parse border width
/// </summary>
internal class BorderWidthProperty : ShorthandProperty
{
    /// <summary>
    /// constructor
    /// </summary>
    internal BorderWidthProperty(TokenReader property, IList<TokenReader> terms)
        : base(PropertyType.BorderWidth, property, terms)
    { }
	/// <summary>
	/// construct new instance
	/// </summary>
	private BorderWidthProperty()
	{ }
	/// <summary>
	/// split terms into side properties
	/// </summary>
	/// <param name="terms">terms</param>
	/// <param name="properties">default properties</param>
	/// <returns>properties</returns>
	protected override DeclarationList Expand(IList<TokenReader> terms, DeclarationList properties)
	{
		// The term count decides how values are shared between sides; each side gets a one-term
		// array holding the chosen token.
		switch (terms.Count)
		{
			// Terms run top, right, bottom, left, so "1px 2px 3px 4px" gives top 1px, right 2px,
			// bottom 3px and left 4px.
			case 4:
				properties.Add(new BorderTopWidthProperty(this.GetProperty(), new TokenReader[] { terms[0] }));
				properties.Add(new BorderBottomWidthProperty(this.GetProperty(), new TokenReader[] { terms[2] }));
				properties.Add(new BorderLeftWidthProperty(this.GetProperty(), new TokenReader[] { terms[3] }));
				properties.Add(new BorderRightWidthProperty(this.GetProperty(), new TokenReader[] { terms[1] }));
				break;

			// The middle term sets both left and right, so "1px 2px 3px" gives top 1px, left and
			// right 2px, and bottom 3px.
			case 3:
				properties.Add(new BorderTopWidthProperty(this.GetProperty(), new TokenReader[] { terms[0] }));
				properties.Add(new BorderBottomWidthProperty(this.GetProperty(), new TokenReader[] { terms[2] }));
				properties.Add(new BorderLeftWidthProperty(this.GetProperty(), new TokenReader[] { terms[1] }));
				properties.Add(new BorderRightWidthProperty(this.GetProperty(), new TokenReader[] { terms[1] }));
				break;

			// The first term sets top and bottom and the second sets left and right.
			case 2:
				properties.Add(new BorderTopWidthProperty(this.GetProperty(), new TokenReader[] { terms[0] }));
				properties.Add(new BorderBottomWidthProperty(this.GetProperty(), new TokenReader[] { terms[0] }));
				properties.Add(new BorderLeftWidthProperty(this.GetProperty(), new TokenReader[] { terms[1] }));
				properties.Add(new BorderRightWidthProperty(this.GetProperty(), new TokenReader[] { terms[1] }));
				break;

			// A single term sets all four sides.
			case 1:
				properties.Add(new BorderTopWidthProperty(this.GetProperty(), new TokenReader[] { terms[0] }));
				properties.Add(new BorderBottomWidthProperty(this.GetProperty(), new TokenReader[] { terms[0] }));
				properties.Add(new BorderLeftWidthProperty(this.GetProperty(), new TokenReader[] { terms[0] }));
				properties.Add(new BorderRightWidthProperty(this.GetProperty(), new TokenReader[] { terms[0] }));
				break;

			// Zero terms or more than four throw, and the error is tied to the property name
			// token.
			default:
				throw new CssParseException(this.GetProperty());
		}
		// The list passed in is returned after the four side declarations are appended to it.
		return properties;
	}
	/// <summary>
	/// default properties
	/// </summary>
	/// <returns>new properties</returns>
	protected override DeclarationList CreateDefaults()
	{
		// The defaults are added in the same top, bottom, left, right order that Expand uses.
		var properties = new DeclarationList();
		properties.Add(BorderTopWidthProperty.CreateDefault());
		properties.Add(BorderBottomWidthProperty.CreateDefault());
		properties.Add(BorderLeftWidthProperty.CreateDefault());
		properties.Add(BorderRightWidthProperty.CreateDefault());
		return properties;
	}
	/// <summary>
	/// create new instance
	/// </summary>
	/// <returns>new instance</returns>
	protected override TypedProperty<ShorthandValue> CreateEmpty()
	{
		return new BorderWidthProperty();
	}
}
