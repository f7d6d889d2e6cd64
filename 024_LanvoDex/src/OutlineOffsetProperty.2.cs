using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Abstraction of CSS Outline-Offset property.
/// </summary>
internal class OutlineOffsetProperty : CssPropertyBase<CssNumberValue>
{
	#region Constructor

	internal OutlineOffsetProperty(CssToken2 representative, IList<CssToken2> values)
		: base(PropertyType.OutlineOffset, representative, values)
	{
	}

	private OutlineOffsetProperty(CssNumberValue value)
		: base(PropertyType.OutlineOffset, value)
	{
	}

	private OutlineOffsetProperty()
	{
	}

	#endregion

	#region Overrides of CssPropertyBase<CssNumberValue>

	/// <summary>
	/// Method called to process this property.
	/// </summary>
	/// <param name="values">The tokens of the value.</param>
	/// <returns>The processed property value.</returns>
	internal override CssNumberValue ParseValue(IList<CssToken2> values)
	{
		// No validation is done: the token at the parser's current position is wrapped as given.
		CssValueParser sequence = new CssValueParser(GetRepresentative(), values);
		return new CssNumberValue(sequence.GetToken());
	}

	protected override CssPropertyBase<CssNumberValue> CreateEmpty()
	{
		return new OutlineOffsetProperty();
	}

	#endregion

	#region Property
	/// <summary>
	/// Generate a default value of this property,
	/// </summary>
	internal static OutlineOffsetProperty DefaultOutlineOffset()
	{
		// The default offset is the shared zero number value.
		return new OutlineOffsetProperty(CssNumberValue.Zero());
	}
	#endregion
}
