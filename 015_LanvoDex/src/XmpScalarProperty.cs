/*
 * Holds one XMP property element and reads or writes its value as text, bool, float, int, Uri or
 * DateTime. Every typed getter parses the string from GetText, and every setter passes XmlData and
 * the value to XmlValueHelper, which writes them. CreateEntity supplies the element itself.
 */
using System;
using System.Xml;
using LanvoDex.Xmp;
internal class XmpScalarProperty : LanvoDex.Xmp.XmpType
{
	/// <summary>
	/// Returns inner XML, so any child markup comes back as markup rather than plain text; yields
	/// an empty string when XmlData is null.
	/// </summary>
	public string GetText()
	{
		if (XmlData != null)
		{
			return XmlData.InnerXml;
		}
		return string.Empty;
	}

	public void SetText(string value)
	{
		int key = 7;
		// Only null is rejected; an empty string still goes to the helper.
		if (value == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
		}
		XmlValueHelper.SetElementText(XmlData, value);
	}

	internal XmpScalarProperty(XmpMetadata metadata, XmlNode parent, string prefix, string name, string namespaceUri)
		: base(metadata, parent, prefix, name, namespaceUri)
	{
	}

	protected internal void SetBool(bool value)
	{
		XmlValueHelper.SetBooleanValue(XmlData, value);
	}

	protected internal bool GetBool()
	{
		// When XmlData is null, the parser receives empty text.
		bool result = XmlValueHelper.ParseBoolean(GetText());
		return result;
	}

	protected internal void SetFloat(float value)
	{
		XmlValueHelper.SetFloatValue(XmlData, value);
	}

	protected internal float GetFloat()
	{
		float result = XmlValueHelper.ParseFloat(GetText());
		return result;
	}

	protected internal void SetInt(int value)
	{
		XmlValueHelper.SetIntValue(XmlData, value);
	}

	protected internal int GetInt()
	{
		int result = XmlValueHelper.ParseInt(GetText());
		return result;
	}

	protected internal void SetUri(Uri value)
	{
		XmlValueHelper.SetUriValue(XmlData, value);
	}

	protected internal Uri GetUri()
	{
		Uri result = XmlValueHelper.ParseUri(GetText());
		return result;
	}

	protected internal void SetDate(DateTime value)
	{
		XmlValueHelper.SetDateTimeValue(XmlData, value);
	}

	protected internal DateTime GetDate()
	{
		DateTime result = XmlValueHelper.ParseDateTime(GetText());
		return result;
	}

	/// <summary>
	/// Appends the new element as the last child of EntityParent, built from the entity's prefix,
	/// name and namespace.
	/// </summary>
	protected override void CreateEntity()
	{
		XmlElement value = Xmp.fot(EntityPrefix, EntityName, EntityNamespaceURI);
		EntityParent.AppendChild(value);
	}
}
