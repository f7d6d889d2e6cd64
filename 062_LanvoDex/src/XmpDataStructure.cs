/*
 * Wraps one structured XMP value node and gives typed read and write access to its fields through
 * the base lookup ᜇ. Each field name comes from PdfNamedAction.DecryptString. Floats go through
 * ᜅ() and ᜀ(float), text through ᜆ() and ᜀ(string), and byte data is kept as Base64 text.
 * InitializeEntities is empty, so construction creates no fields.
 */
using System;
using System.Xml;
using LanvoDex.Xmp;
using LanvoDex.Actions;

internal class XmpDataStructure : XmpStructure
{
	protected override string StructurePrefix()
	{
		int key = 12;
		return PdfNamedAction.DecryptString("", key);
	}

	protected override string StructureUri()
	{
		int key = 3;
		return PdfNamedAction.DecryptString("", key);
	}

	public float ReadOffset()
	{
		int key = 11;
		spr᷁ property = ᜇ(PdfNamedAction.DecryptString("", key));
		return property.ᜅ();
	}

	public void WriteScale(float value)
	{
		int key = 12;
		spr᷁ property = ᜇ(PdfNamedAction.DecryptString("", key));
		property.ᜀ(value);
	}

	public float ReadScale()
	{
		int key = 9;
		spr᷁ property = ᜇ(PdfNamedAction.DecryptString("", key));
		return property.ᜅ();
	}

	public void WriteOffset(float value)
	{
		int key = 19;
		spr᷁ property = ᜇ(PdfNamedAction.DecryptString("", key));
		property.ᜀ(value);
	}

	public string ReadLabel()
	{
		int key = 5;
		spr᷁ property = ᜇ(PdfNamedAction.DecryptString("", key));
		return property.ᜆ();
	}

	public void WriteLabel(string value)
	{
		int key = 7;
		if (ReadLabel() == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", key));
		}
		spr᷁ property = ᜇ(PdfNamedAction.DecryptString("", key));
		property.ᜀ(value);
	}

	/// <summary>
	/// Convert.FromBase64String throws FormatException on malformed text. For example, the stored
	/// text "AQID" yields the bytes 1, 2, 3.
	/// </summary>
	public byte[] ReadData()
	{
		int key = 13;
		spr᷁ property = ᜇ(PdfNamedAction.DecryptString("", key));
		return Convert.FromBase64String(property.ᜆ());
	}

	public void WriteData(byte[] value)
	{
		int key = 0;
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", key));
		}
		spr᷁ property = ᜇ(PdfNamedAction.DecryptString("", key));
		// Encodes the bytes as Base64 text so they fit a string property. For example, bytes 1, 2,
		// 3 become "AQID".
		property.ᜀ(Convert.ToBase64String(value));
	}

	/// <summary>
	/// All arguments pass unchanged to the XmpStructure constructor.
	/// </summary>
	internal XmpDataStructure(XmpMetadata metadata, XmlNode node, string name, string prefix, string namespaceUri, bool inline)
		: base(metadata, node, name, prefix, namespaceUri, inline)
	{
	}

	protected override void InitializeEntities()
	{
	}
}
