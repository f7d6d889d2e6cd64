using System;
using System.Xml;
using LanvoDex.Xmp;

/// <summary>
/// A value in the Xmp metadata with helper functions to read and
/// write it as text, boolean, number, URI or date.
/// </summary>
internal class XmpTypedValue : XmpType {
	protected override void CreateEntity() {
		XmlElement ele = Xmp.CreateXmpEntity(EntityPrefix, EntityName, EntityNamespaceURI);
		EntityParent.AppendChild(ele);
	}

	internal XmpTypedValue(XmpMetadata xmp, XmlNode parent, string prefix, string name, string namespaceUri)
		: base(xmp, parent, prefix, name, namespaceUri) {
	}


	#region Value functions

	/// <summary>
	/// Get XMP value as a string.
	/// </summary>
	/// <returns>XMP value as a string.</returns>
	public string ReadValueText() {
		if (XmlData != null)
			return XmlData.InnerXml;
		else
			return String.Empty;
	}

	/// <summary>
	/// Set XMP value as a string.
	/// </summary>
	/// <param name="value">Value to set.</param>
	public void WriteValueText(string value) {
		if (value == null)
			throw new ArgumentNullException("value");
		XmlValueConverter.SetText(XmlData, value);
	}

	/// <summary>
	/// Set XMP value as boolean.
	/// </summary>
	/// <param name="value">Value to set.</param>
	protected internal void WriteBool(bool value) {
		XmlValueConverter.SetBoolValue(XmlData, value);
	}

	/// <summary>
	/// Get XMP value as boolean.
	/// </summary>
	/// <returns>XMP value as boolean.</returns>
	protected internal bool ReadBool() {
		string ss = ReadValueText();
		return XmlValueConverter.ParseBool(ss);
	}

	/// <summary>
	/// Set XMP value as float.
	/// </summary>
	/// <param name="value">Value to set.</param>
	protected internal void WriteFloat(float value) {
		XmlValueConverter.SetFloatValue(XmlData, value);
	}

	/// <summary>
	/// Get XMP value as float.
	/// </summary>
	/// <returns>XMP value as float.</returns>
	protected internal float ReadFloat() {
		string ss = ReadValueText();
		return XmlValueConverter.ParseFloat(ss);
	}

	/// <summary>
	/// Set XMP value as integer.
	/// </summary>
	/// <param name="value">Value to set.</param>
	protected internal void WriteInt(int value) {
		XmlValueConverter.SetIntValue(XmlData, value);
	}

	/// <summary>
	/// Get XMP value as integer.
	/// </summary>
	/// <returns>XMP value as integer.</returns>
	protected internal int ReadInt() {
		string ss = ReadValueText();
		return XmlValueConverter.ParseInt(ss);
	}

	/// <summary>
	/// Set XMP value as URI.
	/// </summary>
	/// <param name="value">Value to set.</param>
	protected internal void WriteUri(Uri value) {
		XmlValueConverter.SetUriValue(XmlData, value);
	}

	/// <summary>
	/// Get XMP value as URI.
	/// </summary>
	/// <returns>XMP value as URI.</returns>
	protected internal Uri ReadUri() {
		string ss = ReadValueText();
		return XmlValueConverter.ParseUri(ss);
	}

	/// <summary>
	/// Set XMP value as a DateTime.
	/// </summary>
	/// <param name="value">Value to set.</param>
	protected internal void WriteDate(DateTime value) {
		XmlValueConverter.SetDateTimeValue(XmlData, value);
	}

	/// <summary>
	/// Get XMP value as a DateTime.
	/// </summary>
	/// <returns>XMP value as a DateTime.</returns>
	protected internal DateTime ReadDate() {
		string ss = ReadValueText();
		return XmlValueConverter.ParseDateTime(ss);
	}

	#endregion
}
