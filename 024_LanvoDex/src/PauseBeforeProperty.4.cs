using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Abstraction of CSS PauseBefore property.
/// </summary>
internal class PauseBeforeProperty : CssPropertyBase<CssNumberValue>
{
	#region Constructor

	internal PauseBeforeProperty(CssToken2 representative, IList<CssToken2> values)
		: base(PropertyType.PauseBefore, representative, values)
	{
	}

	private PauseBeforeProperty()
	{

	}

	internal PauseBeforeProperty(CssNumberValue value)
		: base(PropertyType.PauseBefore, value)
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

		// Unlike the other number properties here, this reads the token without calling MoveNext
		// and without recording the important flag.
		sequence = new CssValueParser(GetRepresentative(), values);
		CssLength3 unit;
		// The same NumberValueParser(true) setting as tab size, but with no sign check, so
		// negative pauses are accepted.
		if (new NumberValueParser(true).IsMatched(sequence.GetToken(), out unit))
		{
			return new CssNumberValue(sequence.GetToken(), unit);
		}

		throw new CssSyntaxException(sequence.GetToken());
	}

	#endregion

	#region Overrides of CssPropertyBase<CssNumberValue>

	protected override CssPropertyBase<CssNumberValue> CreateEmpty()
	{
		return new PauseBeforeProperty();
	}
	#endregion

	#region Property
	/// <summary>
	/// Generate a default value of this property,
	/// </summary>
	public static PauseBeforeProperty DefaultPauseBefore()
	{
		// The default pause is the unitless number 0.
		return new PauseBeforeProperty(new CssNumberValue(CssToken2.Empty(), new CssLength3(0f, CssUnitType.Number)));
	}
	#endregion
}
