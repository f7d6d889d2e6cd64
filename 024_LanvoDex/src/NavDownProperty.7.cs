/*
 * Holds the NavDown property; parsed tokens are read through a PropertyValueReader into a
 * NavDownValue, and the default is NavDownValue.odi().
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class NavDownProperty : PropertyBase<NavDownValue>
{
	internal static NavDownProperty CreateDefault()
	{
		return new NavDownProperty(NavDownValue.odi());
	}

	internal NavDownProperty(ComponentValue token, IList<ComponentValue> values)
		: base(PropertyType.NavDown, token, values)
	{
	}

	private NavDownProperty(NavDownValue value)
		: base(PropertyType.NavDown, value)
	{
	}

	private NavDownProperty()
	{
	}

	/// <summary>
	/// Unlike ColumnCount, no acmk() call comes first: the NavDownValue wraps what acmi() returns
	/// from a reader built over ium() and the values.
	/// </summary>
	internal override NavDownValue BuildValue(IList<ComponentValue> values)
	{
		PropertyValueReader reader = new PropertyValueReader(ium(), values);
		return new NavDownValue(reader.acmi());
	}

	protected override PropertyBase<NavDownValue> CreateInstance()
	{
		return new NavDownProperty();
	}
}
