/*
 * Wraps one XML node that holds a simple XMP value, exposing its content as a string and
 * converting it to and from bool, float, int, Uri and DateTime. Every typed getter reads through
 * Value, and every setter passes the base class's XmlData node to XmpValueConverter. CreateEntity
 * adds a new element with the entity's prefix, name and namespace under EntityParent.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpSimpleType : XmpType
{
	/// <summary>
	/// The getter returns the node's inner XML rather than decoded text, and an empty string when
	/// there is no node, so typed getters then convert an empty string.
	/// </summary>
	public string Value
	{
		get
		{
			if (XmlData != null)
			{
				return XmlData.InnerXml;
			}
			return string.Empty;
		}
		// A null string is rejected before any conversion; any other string is written by
		// XmpValueConverter.SetValue.
		set
		{
			int num = 9;
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.DecryptString("", num));
			}
			XmpValueConverter.SetValue(XmlData, value);
		}
	}

	internal XmpSimpleType(XmpMetadata xmp, XmlNode parent, string prefix, string localName, string namespaceUri)
		: base(xmp, parent, prefix, localName, namespaceUri)
	{
	}

	protected internal void SetValue(bool value)
	{
		XmpValueConverter.SetValue(XmlData, value);
	}

	protected internal bool GetBoolean()
	{
		bool result = XmpValueConverter.ToBoolean(Value);
		return result;
	}

	protected internal void SetValue(float value)
	{
		XmpValueConverter.SetValue(XmlData, value);
	}

	protected internal float GetSingle()
	{
		float result = XmpValueConverter.ToSingle(Value);
		return result;
	}

	protected internal void SetValue(int value)
	{
		XmpValueConverter.SetValue(XmlData, value);
	}

	protected internal int GetInt32()
	{
		int result = XmpValueConverter.ToInt32(Value);
		return result;
	}

	protected internal void SetValue(Uri value)
	{
		XmpValueConverter.SetValue(XmlData, value);
	}

	protected internal Uri GetUri()
	{
		Uri result = XmpValueConverter.ToUri(Value);
		return result;
	}

	protected internal void SetValue(DateTime value)
	{
		XmpValueConverter.SetValue(XmlData, value);
	}

	protected internal DateTime GetDateTime()
	{
		DateTime result = XmpValueConverter.ToDateTime(Value);
		return result;
	}

	/// <summary>
	/// Builds the element from the entity's prefix, local name and namespace and appends it as the
	/// last child of EntityParent.
	/// </summary>
	protected override void CreateEntity()
	{
		XmlElement newChild = Xmp.CreateElement(EntityPrefix, EntityName, EntityNamespaceURI);
		EntityParent.AppendChild(newChild);
	}
}
