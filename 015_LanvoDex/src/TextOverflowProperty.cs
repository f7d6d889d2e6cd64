/*
 * Stores a TextOverflow declaration as a ValueList2 built from all of its tokens without any
 * check, so even an empty list is accepted here. The default is ValueList2.CreateDefault, a list
 * holding one enabled item.
 */
using LanvoDex.General.Paper.Css.Model;

internal class TextOverflowProperty : CssPropertyValue<ValueList2>
{
	internal TextOverflowProperty(Token token, System.Collections.Generic.IList<Token> values) : base(PropertyType.TextOverflow, token, values)
	{
	}

	private TextOverflowProperty()
	{
	}

	internal TextOverflowProperty(ValueList2 value) : base(PropertyType.TextOverflow, value)
	{
	}

	internal override ValueList2 ParseValue(System.Collections.Generic.IList<Token> values)
	{
		return new ValueList2(values);
	}

	protected override CssPropertyValue<ValueList2> CreateInstance()
	{
		return new TextOverflowProperty();
	}

	public static TextOverflowProperty CreateDefault()
	{
		return new TextOverflowProperty(ValueList2.CreateDefault());
	}
}
