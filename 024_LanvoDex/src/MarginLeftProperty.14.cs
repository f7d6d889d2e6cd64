/*
 * Models the margin-left property as a ParserList of LengthValue items. It has no Create override,
 * so the base class parses the terms. CreateEmpty supplies a blank instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class MarginLeftProperty : ParserList<LengthValue>
{
	#region ctors and init
	internal MarginLeftProperty(ComponentValue value, IList<ComponentValue> terms)
		: base(PropertyType.MarginLeft, value, terms)
	{ }

	internal MarginLeftProperty(LengthValue values)
		: base(PropertyType.MarginLeft, values)
	{ }

	private MarginLeftProperty()
	{ }
	#endregion

	protected override ParserList<LengthValue> CreateEmpty()
	{
		return new MarginLeftProperty();
	}

	/// <summary>
	/// The default margin is the zero LengthValue.
	/// </summary>
	public static MarginLeftProperty Default()
	{
		return new MarginLeftProperty(LengthValue.Zero());
	}
}
