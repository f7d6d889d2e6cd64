using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Abstraction of CSS ColumnCount property.
/// </summary>
internal class ColumnCountProperty : CssPropertyBase<CssNumberValue>
{
	#region Constructor

	private ColumnCountProperty()
	{

	}

	internal ColumnCountProperty(CssToken2 representative, IList<CssToken2> values)
		: base(PropertyType.ColumnCount, representative, values)
	{

	}

	internal ColumnCountProperty(CssNumberValue value)
		: base(PropertyType.ColumnCount, value)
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
		CssValueParser sequence;
		// The first value token is wrapped without a number or keyword check, and no important
		// flag is recorded.
		sequence = new CssValueParser(GetRepresentative(), values);
		sequence.MoveNext();
		return new CssNumberValue(sequence.GetToken());
	}

	#endregion

	#region Overrides of CssPropertyBase<CssNumberValue>

	protected override CssPropertyBase<CssNumberValue> CreateEmpty()
	{
		return new ColumnCountProperty();
	}
	#endregion

	#region Property
	/// <summary>
	/// Generate a default value of this property,
	/// </summary>
	public static ColumnCountProperty DefaultColumnCount()
	{
		// The default column count is auto rather than a number.
		return new ColumnCountProperty(CssNumberValue.Auto());
	}
	#endregion
}
