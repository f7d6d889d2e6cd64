using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Splits the rest shorthand into a RestBeforeProperty and a RestAfterProperty. ParseValues adds
/// the before property first and the after property second. CreateInitialValues supplies the two
/// default properties in that same order.
/// </summary>
internal class RestProperty : CssPropertyBase
{
	internal RestProperty(ComponentValue name, IList<ComponentValue> values)
		: base(PropertyType.Rest, name, values)
	{
	}

	private RestProperty()
	{
	}

	protected override ComponentList ParseValues(IList<ComponentValue> values, ComponentList result)
	{
		switch (values.Count)
		{
		// An empty value list is a syntax error reported against the property name token.
		case 0:
			throw new CssSyntaxException(isz());
		case 1:
			// One value applies to both sides.
			result.Add(new RestBeforeProperty(isz(), new ComponentValue[] { values[0] }));
			result.Add(new RestAfterProperty(isz(), new ComponentValue[] { values[0] }));
			break;
		case 2:
			// Two values map in order: the first goes to before and the second to after.
			result.Add(new RestBeforeProperty(isz(), new ComponentValue[] { values[0] }));
			result.Add(new RestAfterProperty(isz(), new ComponentValue[] { values[1] }));
			break;
		default:
			// More than two values are rejected, and the error points at the third token.
			throw new CssSyntaxException(values[2]);
		}
		return result;
	}

	protected override ComponentList CreateInitialValues()
	{
		ComponentList list = new ComponentList();
		list.Add(RestBeforeProperty.itn());
		list.Add(RestAfterProperty.aicx());
		return list;
	}

	protected override CssProperty<BackgroundStyle> CreateProperty()
	{
		return new RestProperty();
	}
}
