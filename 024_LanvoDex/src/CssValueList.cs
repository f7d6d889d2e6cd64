#region Using directives

using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;

#endregion

/// <summary>
/// Holds the tokens that make up the value of a CSS property.
/// </summary>
internal class CssValueList
{
	#region Fields

	CssToken _property;
	IList<CssToken> _values;

	#endregion

	#region Ctors

	/// <summary>
	/// Creates a new instance of the value list.
	/// </summary>
	/// <param name="property">The token the values belong to.</param>
	/// <param name="values">The value tokens.</param>
	public CssValueList(CssToken property, IList<CssToken> values)
	{
		_property = property;
		_values = values;
	}

	#endregion

	#region Properties

	public CssToken First { get { return _values[0]; } }

	public bool IsImportant
	{
		get
		{
			if (!IsShort || _values.Count <= 1)
				return false;

			return _values[1].Type == TokenType.Important;
		}
	}

	public bool IsInherit
	{
		get
		{
			if (IsShort)
				return First.Type == TokenType.Inherit;

			return false;
		}
	}

	public bool IsShort { get { return _values.Count <= 2; } }

	#endregion

	#region Methods

	public void ThrowIfEmpty()
	{
		if (_values.Count == 0)
			throw new CssParseException(_property);
	}

	#endregion
}
