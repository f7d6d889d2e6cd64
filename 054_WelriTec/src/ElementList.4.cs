/*
 * A plain List of ElementItem that adds no behavior.
 */
using System.Collections.Generic;

internal class ElementList:List<ElementItem>
{
	public ElementList()
		:base()
	{
	}
}
