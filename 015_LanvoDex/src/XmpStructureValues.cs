/*
 * Defines an XMP structure whose prefix and local name come from PdfNamedAction.b. It offers ten
 * pairs of float accessors and three pairs of text accessors. Every accessor gets a property by
 * passing a PdfNamedAction.b key to ᜇ. The float pairs then read or write through GetFloat and
 * SetFloat. The text pairs read or write through GetText and SetText, and only the text setters
 * check their input. The constructor forwards the node, names, namespace and create flag to
 * XmpStructure unchanged.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;
using System;

internal class XmpStructureValues : XmpStructure
{
	protected override string PrefixName()
	{
		return PdfNamedAction.b("", 5);
	}

	protected override string LocalName()
	{
		return PdfNamedAction.b("", 7);
	}

	/// <summary>
	/// Float getters return GetFloat as is, and float setters pass the value to SetFloat without a
	/// range check, so NaN or infinity reaches SetFloat unchanged.
	/// </summary>
	public float Dimension1()
	{
		return ᜇ(PdfNamedAction.b("", 9)).GetFloat();
	}

	public void Dimension1(float value)
	{
		ᜇ(PdfNamedAction.b("", 7)).SetFloat(value);
	}

	public float Dimension2()
	{
		return ᜇ(PdfNamedAction.b("", 7)).GetFloat();
	}

	public void Dimension2(float value)
	{
		ᜇ(PdfNamedAction.b("", 18)).SetFloat(value);
	}

	public float Dimension3()
	{
		XmpValueProperty property = ᜇ(PdfNamedAction.b("", 0));
		return property.GetFloat();
	}

	public void Dimension3(float value)
	{
		XmpValueProperty property = ᜇ(PdfNamedAction.b("", 12));
		property.SetFloat(value);
	}

	public float Dimension4()
	{
		XmpValueProperty property = ᜇ(PdfNamedAction.b("", 7));
		return property.GetFloat();
	}

	public void Dimension4(float value)
	{
		ᜇ(PdfNamedAction.b("", 14)).SetFloat(value);
	}

	public float Dimension5()
	{
		return ᜇ(PdfNamedAction.b("", 4)).GetFloat();
	}

	public void Dimension5(float value)
	{
		ᜇ(PdfNamedAction.b("", 6)).SetFloat(value);
	}

	public float Dimension6()
	{
		return ᜇ(PdfNamedAction.b("", 9)).GetFloat();
	}

	public void Dimension6(float value)
	{
		ᜇ(PdfNamedAction.b("", 5)).SetFloat(value);
	}

	public float Dimension7()
	{
		return ᜇ(PdfNamedAction.b("", 18)).GetFloat();
	}

	public void Dimension7(float value)
	{
		ᜇ(PdfNamedAction.b("", 14)).SetFloat(value);
	}

	public float Dimension8()
	{
		return ᜇ(PdfNamedAction.b("", 17)).GetFloat();
	}

	public void Dimension8(float value)
	{
		ᜇ(PdfNamedAction.b("", 18)).SetFloat(value);
	}

	public float Dimension9()
	{
		XmpValueProperty property = ᜇ(PdfNamedAction.b("", 12));
		return property.GetFloat();
	}

	public void Dimension9(float value)
	{
		XmpValueProperty property = ᜇ(PdfNamedAction.b("", 5));
		property.SetFloat(value);
	}

	public float Dimension10()
	{
		XmpValueProperty property = ᜇ(PdfNamedAction.b("", 8));
		return property.GetFloat();
	}

	public void Dimension10(float value)
	{
		ᜇ(PdfNamedAction.b("", 9)).SetFloat(value);
	}

	/// <summary>
	/// Text getters return whatever GetText yields, with no null check on that result at this
	/// level.
	/// </summary>
	public string TextValue1()
	{
		return ᜇ(PdfNamedAction.b("", 16)).GetText();
	}

	public void TextValue1(string value)
	{
		// A null value throws ArgumentNullException before ᜇ is called, so no property is touched.
		// Any non-null value reaches SetText as is.
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 15));
		}
		XmpValueProperty property = ᜇ(PdfNamedAction.b("", 15));
		property.SetText(value);
	}

	public string TextValue2()
	{
		return ᜇ(PdfNamedAction.b("", 7)).GetText();
	}

	public void TextValue2(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		ᜇ(PdfNamedAction.b("", 18)).SetText(value);
	}

	public string TextValue3()
	{
		return ᜇ(PdfNamedAction.b("", 3)).GetText();
	}

	public void TextValue3(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		ᜇ(PdfNamedAction.b("", 12)).SetText(value);
	}

	/// <summary>
	/// This constructor adds no state of its own. How the create flag is honoured is left to the
	/// base XmpStructure.
	/// </summary>
	internal XmpStructureValues(XmpMetadata metadata, System.Xml.XmlNode node, string prefix, string localName, string namespaceUri, bool create)
		: base(metadata, node, prefix, localName, namespaceUri, create)
	{
	}

	/// <summary>
	/// The body is empty, so this structure type runs no entity setup of its own when this hook is
	/// invoked.
	/// </summary>
	protected override void InitializeEntities()
	{
	}
}
