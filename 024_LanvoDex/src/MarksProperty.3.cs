/*
 * Typed CSS property holding one member of the Marks enumeration. It is built from token streams
 * or from a given member through the enum base class, and CreateDefault yields None.
 */
using LanvoDex.General.Paper.Css.Model;

internal class MarksProperty : EnumPropertyBase<Marks>
{
	internal MarksProperty(CssTokenStream _param1, System.Collections.Generic.IList<CssTokenStream> _param2)
		: base(PropertyType.Marks, _param1, _param2)
	{
	}

	internal MarksProperty(Marks _param1)
		: base(PropertyType.Marks, _param1)
	{
	}

	private MarksProperty()
	{
	}

	protected sealed override PropertyBase<CssValue5<Marks>> CreateEmpty()
	{
		return new MarksProperty();
	}

	public static MarksProperty CreateDefault()
	{
		return new MarksProperty(Marks.None);
	}
}
