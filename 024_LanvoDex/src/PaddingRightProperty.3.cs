using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Abstraction of CSS Padding-Right property.
/// </summary>
internal class PaddingRightProperty : CssPropertyBase<CssNumberValue>
{
	#region Constructor

	internal PaddingRightProperty(CssToken2 representative, IList<CssToken2> values)
		: base(PropertyType.PaddingRight, representative, values)
	{
	}

	private PaddingRightProperty()
	{

	}

	internal PaddingRightProperty(CssNumberValue value)
		: base(PropertyType.PaddingRight, value)
	{

	}

	#endregion

	#region Overrides of CssPropertyBase<CssNumberValue>

	/// <summary>
	/// Method called to process this property.
	/// </summary>
	/// <param name="values">The tokens of the value.</param>
	/// <returns>The processed property value.</returns>
	/// <exception cref="CssSyntaxException">Thrown when the value is not valid.</exception>
	internal override CssNumberValue ParseValue(IList<CssToken2> values)
	{
		CssValueParser sequence;

		// Only the first value token is read; any tokens after it are not examined here.
		sequence = new CssValueParser(GetRepresentative(), values);
		sequence.MoveNext();
		// Records the important flag before the value is matched or rejected.
		SetImportant(sequence.IsImportant());
		CssLength3 unit;
		// Uses the parameterless NumberValueParser, unlike the pause and tab parsers, and applies
		// no sign check.
		if (new NumberValueParser().IsMatched(sequence.GetToken(), out unit))
		{
			return new CssNumberValue(sequence.GetToken(), unit);
		}

		throw new CssSyntaxException(sequence.GetToken());
	}

	#endregion

	#region Overrides of CssPropertyBase<CssNumberValue>

	protected override CssPropertyBase<CssNumberValue> CreateEmpty()
	{
		return new PaddingRightProperty();
	}
	#endregion

	#region Property

	/// <summary>
	/// Generate a default value of this property,
	/// </summary>
	public static PaddingRightProperty DefaultPaddingRight()
	{
		// The default right padding is the unitless number 0, on an empty token.
		return new PaddingRightProperty(new CssNumberValue(CssToken2.Empty(), new CssLength3(0f, CssUnitType.Number)));
	}
	#endregion
}
