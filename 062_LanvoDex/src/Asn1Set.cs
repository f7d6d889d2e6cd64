/*
 * Wraps a constructed element, rejecting primitive ones, and returns its children as
 * AlgorithmIdentifier objects, or null for an index past the last child.
 */
using System;

internal class Asn1Set : Asn1Element
{
	public AlgorithmIdentifier GetOperand(int index)
	{
		if (index >= ChildCount())
		{
			return null;
		}
		return new AlgorithmIdentifier(GetChild(index));
	}

	public Asn1Set()
		: base(49)
	{
	}

	public Asn1Set(Asn1Element element)
		: base(element)
	{
		if (!element.IsConstructed())
		{
			throw new Exception("An STRM buffer cannot be converted to a MSTRM.");
		}
	}
}
