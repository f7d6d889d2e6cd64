/*
 * Stores CurveTerm objects in a CollectionBase list and reports whether any stored item has
 * exactly a given runtime type.
 */
using System.Collections;
using System;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

internal class HandlerList : System.Collections.CollectionBase
{
	public void AddHandler(CurveTerm handler)
	{
		List.Add(handler);
	}

	public CurveTerm this[int index]
	{
		get
		{
			return (CurveTerm)List[index];
		}
	}

	public bool ContainsHandlerOfType(Type type)
	{
		foreach (CurveTerm handler in ((IEnumerable)List))
		{
			// The comparison is on the exact runtime type, so an instance of a subclass does not
			// match.
			if (handler.GetType() == type)
			{
				return true;
			}
		}
		return false;
	}
}
