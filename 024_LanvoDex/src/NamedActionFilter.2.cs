/*
 * Matches a scope only when its element's name equals a fixed name and the element lacks a fixed
 * attribute.
 */
using System;

internal class NamedActionFilter : CompositeSelector
{
	public NamedActionFilter(CssToken token)
		: base(token)
	{
	}

	internal override bool Matches(ContextScope scope)
	{
		if (scope.GetScope().GetName().Equals("") == false)
		{
			return false;
		}

		return !CssSelector.HasAttribute(scope.GetScope(), "");
	}
}
