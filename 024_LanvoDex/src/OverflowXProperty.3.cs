using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Abstraction of CSS Overflow-X property.
/// </summary>
internal class OverflowXProperty : ShorthandProperty
{
	#region Constructor

	internal OverflowXProperty(CssToken2 representative, IList<CssToken2> values)
		: base(PropertyType.OverflowX, representative, values)
	{
	}

	private OverflowXProperty()
	{
	}

	#endregion

	#region Overrides of ShorthandProperty

	/// <summary>
	/// Adds the declarations produced by this property.
	/// </summary>
	/// <param name="values">The tokens of the value.</param>
	/// <param name="declarations">The list that receives the declarations.</param>
	/// <returns>The list of declarations.</returns>
	/// <exception cref="CssSyntaxException">Thrown when the value is not valid.</exception>
	protected override DeclarationList ApplyOverflowValues(IList<CssToken2> values, DeclarationList declarations)
	{
		// A single keyword is passed unchanged to both the horizontal and the vertical part, so
		// both axes get the same value.
		if (values.Count == 1)
		{
			declarations.Add(new OverflowXPart(GetRepresentative(), values));
			declarations.Add(new OverflowYPart(GetRepresentative(), values));
			return declarations;
		}

		// With two tokens the first goes to X and the second to Y; any other count is rejected,
		// reported at the third token.
		if (values.Count != 2)
		{
			throw new CssSyntaxException(values[2]);
		}

		CssValueParser sequence = new CssValueParser(GetRepresentative(), values);
		// When the pair carries an important marker, the token at the parser's position is applied
		// to both axes instead of splitting the pair.
		if (sequence.IsImportant())
		{
			declarations.Add(new OverflowXPart(GetRepresentative(), new CssToken2[] { sequence.GetToken() }));
			declarations.Add(new OverflowYPart(GetRepresentative(), new CssToken2[] { sequence.GetToken() }));
		}
		else
		{
			declarations.Add(new OverflowXPart(GetRepresentative(), new CssToken2[] { values[0] }));
			declarations.Add(new OverflowYPart(GetRepresentative(), new CssToken2[] { values[1] }));
		}
		return declarations;
	}

	/// <summary>
	/// Defaults are produced for both axes together, so a reset never leaves one axis unset.
	/// </summary>
	protected override DeclarationList DefaultOverflowValues()
	{
		DeclarationList declarations = new DeclarationList();
		declarations.Add(OverflowXPart.DefaultOverflowX());
		declarations.Add(OverflowYPart.DefaultOverflowY());
		return declarations;
	}

	protected override CssPropertyBase<CssPropertyItemBase> CreateEmpty()
	{
		return new OverflowXProperty();
	}

	#endregion
}
