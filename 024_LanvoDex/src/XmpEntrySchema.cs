/*
 * Reads and writes simple properties of one XMP structure node. Each accessor names its property
 * through PdfNamedAction.LookupString and passes that name to CreateSimpleProperty, which it
 * inherits from XmpStructure. Writers that take a string throw ArgumentNullException on null
 * before any property is touched, then store the value, and readers return the property's current
 * value. The prefix and namespace overrides supply default values, and AddSeqArray adds an ordered
 * array property.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpEntrySchema : XmpStructure
{
	/// <summary>
	/// Hands every argument unchanged to XmpStructure; isNew is passed through as given.
	/// </summary>
	internal XmpEntrySchema(XmpMetadata metadata, XmlNode node, string prefix, string localName, string namespaceUri, bool isNew)
		: base(metadata, node, prefix, localName, namespaceUri, isNew)
	{
	}

	protected override string DefaultPrefix()
	{
		return PdfNamedAction.LookupString("", 14);
	}

	protected override string DefaultNamespaceUri()
	{
		return PdfNamedAction.LookupString("", 14);
	}

	public string ReadValue()
	{
		SimpleProperty property = CreateSimpleProperty(PdfNamedAction.LookupString("", 19));
		return property.GetValue();
	}

	/// <summary>
	/// The null check runs first, so a rejected call creates no property and stores nothing.
	/// </summary>
	public void WriteValue(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.LookupString("", 4));
		}
		SimpleProperty property = CreateSimpleProperty(PdfNamedAction.LookupString("", 4));
		property.SetValue(value);
	}

	public string ReadText()
	{
		SimpleProperty property = CreateSimpleProperty(PdfNamedAction.LookupString("", 19));
		return property.GetValue();
	}

	public void WriteText(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.LookupString("", 0));
		}
		SimpleProperty property = CreateSimpleProperty(PdfNamedAction.LookupString("", 0));
		property.SetValue(value);
	}

	public string ReadTitle()
	{
		SimpleProperty property = CreateSimpleProperty(PdfNamedAction.LookupString("", 0));
		return property.GetValue();
	}

	public void WriteTitle(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.LookupString("", 15));
		}
		SimpleProperty property = CreateSimpleProperty(PdfNamedAction.LookupString("", 15));
		property.SetValue(value);
	}

	public string ReadAuthor()
	{
		SimpleProperty property = CreateSimpleProperty(PdfNamedAction.LookupString("", 7));
		return property.GetValue();
	}

	public void WriteAuthor(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.LookupString("", 1));
		}
		SimpleProperty property = CreateSimpleProperty(PdfNamedAction.LookupString("", 1));
		property.SetValue(value);
	}

	public string ReadDescription()
	{
		SimpleProperty property = CreateSimpleProperty(PdfNamedAction.LookupString("", 7));
		return property.GetValue();
	}

	public void WriteDescription(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.LookupString("", 6));
		}
		SimpleProperty property = CreateSimpleProperty(PdfNamedAction.LookupString("", 6));
		property.SetValue(value);
	}

	/// <summary>
	/// Goes through GetBoolValue instead of GetValue, so the stored property is returned as a bool.
	/// </summary>
	public bool IsEnabled()
	{
		SimpleProperty property = CreateSimpleProperty(PdfNamedAction.LookupString("", 5));
		return property.GetBoolValue();
	}

	/// <summary>
	/// A bool cannot be null, so unlike the string writers this method has no argument check.
	/// </summary>
	public void SetEnabled(bool value)
	{
		SimpleProperty property = CreateSimpleProperty(PdfNamedAction.LookupString("", 8));
		property.SetValue(value);
	}

	public string ReadKey()
	{
		SimpleProperty property = CreateSimpleProperty(PdfNamedAction.LookupString("", 1));
		return property.GetValue();
	}

	public void WriteKey(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.LookupString("", 3));
		}
		SimpleProperty property = CreateSimpleProperty(PdfNamedAction.LookupString("", 3));
		property.SetValue(value);
	}

	/// <summary>
	/// Seq selects the XMP ordered array kind, in which item order is kept.
	/// </summary>
	public ArrayProperty AddSeqArray()
	{
		return CreateArray(PdfNamedAction.LookupString("", 7), XmpArrayType.Seq);
	}

	/// <summary>
	/// Adds no entities; properties here are reached only on demand through the accessors above.
	/// </summary>
	protected override void InitializeEntities()
	{
	}
}
