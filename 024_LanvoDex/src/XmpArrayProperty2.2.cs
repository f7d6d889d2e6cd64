/*
 * Wraps an XMP array property as XML, appending a new item element under the array element for
 * each value written and reading values back as strings. Each SetValue overload makes its item
 * through CreateItemElement and passes it to XmpNodeWriter. DateTime values are turned into text
 * first and go through the string overload. Structures are also handed to AttachEntity. The array
 * type given to the constructor is returned by the __nf74efabef12ea619e30b79bd override.
 */
using System;
using System.Xml;
using LanvoDex.Xmp;

internal class XmpArrayProperty2 : XmpArrayProperty
{
	internal const string IsoDateFormat = "yyyy-MM-dd'T'HH:mm:ssZ";
	private const string ItemMarker = "rdf:";
	private XmpArrayType arrayType;
	internal XmpArrayProperty2(XmpMetadata metadata, XmlNode parentNode, string prefix, string name, string namespaceUri, XmpArrayType arrayType) : base(metadata, parentNode, prefix, name, namespaceUri)
	{
		// Stored before Initialize runs, so it is already set if Initialize reaches the override
		// below.
		this.arrayType = arrayType;
		Initialize();
	}
	public string[] Values()
	{
		return GetValues();
	}
	protected override XmpArrayType __nf74efabef12ea619e30b79bd()
	{
		return arrayType;
	}
	public void SetValue(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		XmlElement element = CreateItemElement();
		XmpNodeWriter.WriteValue(element, value);
	}
	public void SetValue(int value)
	{
		XmlElement element = CreateItemElement();
		XmpNodeWriter.WriteValue(element, value);
	}
	public void SetValue(float value)
	{
		XmlElement element = CreateItemElement();
		XmpNodeWriter.WriteValue(element, value);
	}
	public void SetValue(DateTime value)
	{
		// Uses the same pattern as IsoDateFormat.
		string text = value.ToString("yyyy-MM-dd'T'HH:mm:ssZ");
		SetValue(text);
	}
	public void SetValue(DateTime value, string format)
	{
		if (format == null)
		{
			throw new ArgumentNullException("format");
		}
		string text = value.ToString(format);
		SetValue(text);
	}
	public void SetValue(XmpStructure value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		XmlElement xmlElement = CreateItemElement();
		XmpNodeWriter.WriteValue(xmlElement, value.XmlData);
		AttachEntity(xmlElement, value);
	}
	private XmlElement CreateItemElement()
	{
		XmlElement xmlElement = Xmp.ftx("rdf", "rdf", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
		GetArrayElement().AppendChild(xmlElement);
		return xmlElement;
	}
	private string[] GetValues()
	{
		string[] array = new string[1];
		// If the property's XML contains no "rdf:" text, it is read as one plain value: a
		// one-element array holding its inner text.
		if (!XmlData.InnerXml.Contains(ItemMarker))
		{
			array[0] = XmlData.InnerText;
			return array;
		}
		XmlNodeList xmlNodeList = SelectItems();
		// Each selected item adds its inner XML, markup included. If the marker matched but no
		// items were selected, a single empty string is returned, so the array is never empty.
		if (xmlNodeList.Count != 0)
		{
			array = new string[xmlNodeList.Count];
			for (int i = 0; i < xmlNodeList.Count; i++)
			{
				XmlNode xmlNode = xmlNodeList[i];
				array[i] = xmlNode.InnerXml;
			}
		}
		else
		{
			array[0] = string.Empty;
		}
		return array;
	}
	private void AttachEntity(XmlNode hostNode, XmpEntityBase entity)
	{
		if (hostNode == null)
		{
			throw new ArgumentNullException("hostNode");
		}
		if (entity == null)
		{
			throw new ArgumentNullException("entity");
		}
		entity.fro(hostNode);
	}
}
