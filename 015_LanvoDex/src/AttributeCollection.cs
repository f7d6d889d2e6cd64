/*
 * Holds formatting attributes in a Hashtable keyed by FormatAttributeEnum, each key at most once.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

class AttributeCollection
{
	private Hashtable attributes = new Hashtable();

	internal void SetAttribute(FormatAttributeEnum attribute, object value)
	{
		// Hashtable.Add throws ArgumentException on an existing key, so setting an attribute a
		// second time fails rather than overwriting it.
		attributes.Add(attribute, value);
	}

	internal bool HasAttribute(FormatAttributeEnum attribute)
	{
		return attributes.ContainsKey(attribute);
	}

	internal object GetAttribute(FormatAttributeEnum attribute)
	{
		// A missing key yields null here, not an exception.
		return attributes[attribute];
	}

	internal int AttributeCount()
	{
		return attributes.Count;
	}

	internal void RemoveAttribute(FormatAttributeEnum attribute)
	{
		if (!HasAttribute(attribute))
		{
			throw new ArgumentException(PdfNamedAction.b("", 6));
		}
		attributes.Remove(attribute);
	}
}
