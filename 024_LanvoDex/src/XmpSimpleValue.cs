/*
 * Wraps one XML element that holds a single XMP value as text, and reads and writes that value in
 * typed form. Each setter hands the element to XmpValueConverter.SetValue. Each getter reads the
 * element's inner XML through GetXmlContent and parses it with the matching XmpValueConverter
 * method. CreateEntity builds the element from the entity prefix, name and namespace, then appends
 * it under the entity parent.
 */
using System;
using System.Xml;
using LanvoDex.Xmp;

internal class XmpSimpleValue : XmpType
{
	#region Properties
	[System.Runtime.CompilerServices.SpecialName]
	public string GetXmlContent()
	{
		System.Xml.XmlElement element;
		element = this.XmlData;
		string result;
		// When XmlData is null, the result is an empty string, so the typed getters parse empty
		// text instead of failing here.
		if (element != null)
			result = element.InnerXml;
		else
			result = String.Empty;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetXmlContent(string value)
	{
		// Null is rejected before the converter is called, but an empty string is still passed
		// through.
		if (value == null)
			throw new ArgumentNullException("value");
		XmpValueConverter.SetValue(XmlData, value);
	}
	#endregion

	#region Constructors
	internal XmpSimpleValue(XmpMetadata metadata, System.Xml.XmlNode entityParent, string entityNamespaceURI, string entityPrefix, string entityName) : base(metadata, entityParent, entityNamespaceURI, entityPrefix, entityName)
	{
	}
	#endregion

	#region Methods
	protected internal void SetBoolValue(bool value)
	{
		XmpValueConverter.SetValue(XmlData, value);
	}

	protected internal bool GetBoolValue()
	{
		bool result;
		result = XmpValueConverter.ParseBool(GetXmlContent());
		return result;
	}

	protected internal void SetSingleValue(float value)
	{
		XmpValueConverter.SetValue(XmlData, value);
	}

	protected internal float GetSingleValue()
	{
		float result;
		result = XmpValueConverter.ParseSingle(GetXmlContent());
		return result;
	}

	protected internal void SetIntegerValue(int value)
	{
		XmpValueConverter.SetValue(XmlData, value);
	}

	protected internal int GetIntegerValue()
	{
		int result;
		result = XmpValueConverter.ParseInteger(GetXmlContent());
		return result;
	}

	protected internal void SetUriValue(System.Uri value)
	{
		XmpValueConverter.SetValue(XmlData, value);
	}


	protected internal System.Uri GetUriValue()
	{
		System.Uri result;
		result = XmpValueConverter.ParseUri(GetXmlContent());
		return result;
	}

	protected internal void SetDateValue(System.DateTime value)
	{
		XmpValueConverter.SetValue(XmlData, value);
	}

	protected internal System.DateTime GetDateValue()
	{
		System.DateTime result;
		result = XmpValueConverter.ParseDate(GetXmlContent());
		return result;
	}

	protected override void CreateEntity()
	{
		System.Xml.XmlElement element;
		element = XmpElementFactory.CreateElement(this.EntityPrefix, this.EntityName, this.EntityNamespaceURI);
		// The new element is appended as the last child of EntityParent, so calling this again
		// adds a second element.
		this.EntityParent.AppendChild(element);
	}
	#endregion
}
