using System.Collections.Generic;
using System.Collections;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Holds an object position as one PositionValue. It overrides ParseValue so the whole token list
/// goes to PositionValue at once, and CreateEmpty supplies the base class with a blank instance.
/// </summary>
class ObjectPositionProperty : CssProperty3<PositionValue>
{
	private ObjectPositionProperty()
	{ }

	internal ObjectPositionProperty(CssTerm start, IList<CssTerm> tokens)
		: base(PropertyType.ObjectPosition, start, tokens)
	{
	}

    internal ObjectPositionProperty(PositionValue value)
        : base(PropertyType.ObjectPosition, value)
    {
    }

	/// <summary>
	/// Only the empty case is checked here. Any other validation is left to the PositionValue
	/// constructor.
	/// </summary>
	internal override PositionValue ParseValue(IList<CssTerm> tokens)
	{
		if (tokens.Count == 0)
		{
			throw new ParseException2(FieldName);
		}
		return new PositionValue(tokens);
	}

	protected override CssProperty3<PositionValue> CreateEmpty()
    {
		return new ObjectPositionProperty();
    }

	/// <summary>
	/// Each call returns a fresh property wrapping PositionValue.Default.
	/// </summary>
	public static ObjectPositionProperty CreateDefault
	{
		get
		{
			return new ObjectPositionProperty(PositionValue.Default);
		}
	}
}
