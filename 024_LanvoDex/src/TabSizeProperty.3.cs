using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Abstraction of CSS Tab property.
/// </summary>
internal class TabSizeProperty : CssPropertyBase<CssNumberValue>
{
	#region Constructor

	/// <summary>
	/// Builds the property from the declaration's representative token and its value tokens; the
	/// base type stores them for later parsing.
	/// </summary>
	internal TabSizeProperty(CssToken2 representative, IList<CssToken2> values)
		: base(PropertyType.TabSize, representative, values)
	{
	}

	internal TabSizeProperty(CssNumberValue value)
		: base(PropertyType.TabSize, value)
	{
	}
	
	/// <summary>
	/// Parameterless form used only by CreateEmpty, so the base can produce a blank instance of
	/// this exact type.
	/// </summary>
	private TabSizeProperty()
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
		CssValueParser sequence = new CssValueParser(GetRepresentative(), values);
		// The parser is advanced once before its first token is read, so GetToken returns the
		// first value token.
		sequence.MoveNext();
		// The important flag is recorded before validation, so it is already set when the value is
		// rejected by a throw.
		SetImportant(sequence.IsImportant());
		CssLength3 value;
		if (new NumberValueParser(true).IsMatched(sequence.GetToken(), out value))
		{
			// A negative tab size is rejected as a syntax error; zero is accepted.
			if (value.GetValue() < 0f)
			{
				throw new CssSyntaxException(sequence.GetToken());
			}
			return new CssNumberValue(sequence.GetToken(), value);
		}
		throw new CssSyntaxException(sequence.GetToken());
	}

	#endregion

	#region Overrides of CssPropertyBase<CssNumberValue>

	protected override CssPropertyBase<CssNumberValue> CreateEmpty()
	{
		return new TabSizeProperty();
	}
	#endregion

	#region Property
	/// <summary>
	/// Generate a default value of this property,
	/// </summary>
	public static TabSizeProperty DefaultTabSize()
	{
		// The default is the unitless number 8, attached to an empty token because it comes from
		// no source text.
		return new TabSizeProperty(new CssNumberValue(CssToken2.Empty(), new CssLength3(8f, CssUnitType.Number)));
	}
	#endregion
} 
