using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Abstraction of CSS Margin-Left property.
/// </summary>
internal class MarginLeftProperty : CssPropertyBase<MarginValue>
{
	#region Constructor

	internal MarginLeftProperty(CssToken2 representative, IList<CssToken2> values)
		: base(PropertyType.MarginLeft, representative, values)
	{
	}

	internal MarginLeftProperty(MarginValue value)
		: base(PropertyType.MarginLeft, value)
	{
	}

	private MarginLeftProperty()
	{
	}

	#endregion

	#region Overrides of CssPropertyBase<MarginValue>

	/// <summary>
	/// Method called to process this property.
	/// </summary>
	/// <param name="values">The tokens of the value.</param>
	/// <returns>The processed property value.</returns>
	/// <exception cref="CssSyntaxException">Thrown when the value is not valid.</exception>
	internal override MarginValue ParseValue(IList<CssToken2> values)
	{
		CssValueParser sequence = new CssValueParser(GetRepresentative(), values);
		sequence.MoveNext();
		SetImportant(sequence.IsImportant());
		// The auto keyword is checked first so it is kept as a keyword rather than passed to the
		// number parser.
		if (sequence.GetToken().GetTokenType() == TokenType.KeywordAuto)
		{
			return new MarginValue(sequence.GetToken());
		}
		CssLength3 unit;
		// Any other token must parse as a number; there is no sign check, so negative margins are
		// allowed.
		if (new NumberValueParser().IsMatched(sequence.GetToken(), out unit))
		{
			return new MarginValue(sequence.GetToken(), unit);
		}
		throw new CssSyntaxException(sequence.GetToken());
	}

	protected override CssPropertyBase<MarginValue> CreateEmpty()
	{
		return new MarginLeftProperty();
	}

	#endregion

	#region Property
	/// <summary>
	/// Generate a default value of this property,
	/// </summary>
	public static MarginLeftProperty DefaultMarginLeft()
	{
		// The default left margin is the shared zero margin value.
		return new MarginLeftProperty(MarginValue.Zero());
	}
	#endregion
}
