/*
 * Matching is handed to the base ojd check, with NthType.Type and Direction.Backward, on the
 * target's aixe() element.
 */
using System.Collections.Generic;

internal class PreviousTypeFilter : ElementFilter
{
	public PreviousTypeFilter(ComponentValue2 value, IList<ComponentValue2> values)
		: base(value, values)
	{
	}

	internal override bool Matches(ActionTarget target)
	{
		return ojd(target.aixe(), ElementFilter.NthType.Type, ElementFilter.Direction.Backward);
	}
}
