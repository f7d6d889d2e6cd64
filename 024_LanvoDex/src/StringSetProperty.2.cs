/*
 * CSS property whose value is a ValueList. It parses the whole token list into that list and
 * defaults to a list created by ValueList.Create.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class StringSetProperty : PropertyBase<ValueList>
{
	internal StringSetProperty(CssTokenStream _param1, IList<CssTokenStream> _param2)
		: base(PropertyType.StringSet, _param1, _param2)
	{
	}

	internal StringSetProperty(ValueList _param1)
		: base(PropertyType.StringSet, _param1)
	{
	}

	private StringSetProperty()
	{
	}

	/// <summary>
	/// Gives the full token list to ValueList unchanged, without the reader-based checks used by
	/// other properties.
	/// </summary>
	internal sealed override ValueList CreateValue(IList<CssTokenStream> _param1)
	{
		return new ValueList(_param1);
	}

	protected sealed override PropertyBase<ValueList> CreateEmpty()
	{
		return new StringSetProperty();
	}

	public static StringSetProperty CreateDefault()
	{
		return new StringSetProperty(ValueList.Create());
	}
}
