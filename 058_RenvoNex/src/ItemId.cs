/*
 * Identifies an item by Id and ChangeKey, both written as XML attributes. It also converts to and
 * from a compact string of the form length:IdChangeKey, where the length prefix marks where Id
 * ends and ChangeKey begins without a second separator.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
[Serializable, DebuggerStepThrough, DesignerCategory("code"), GeneratedCode("System.Xml", "2.0.50727.3053"), XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class ItemId : BaseItemId
{
	private string id;

	private string changeKey;

	[XmlAttribute]
	public string Id
	{
		get
		{
			return this.id;
		}
		set
		{
			this.id = value;
		}
	}

	[XmlAttribute]
	public string ChangeKey
	{
		get
		{
			return this.changeKey;
		}
		set
		{
			this.changeKey = value;
		}
	}

	public ItemId()
	{
	}

	internal ItemId(string uri)
	{
		if (string.IsNullOrEmpty(uri))
		{
			throw new System.ArgumentException("Item uri is not specified.");
		}
		int separator = uri.IndexOf(':');
		if (separator < 0)
		{
			throw new System.ArgumentException("Invalid item uri");
		}
		int idLength;
		// The prefix must parse as an int that is not negative, so prefixes such as abc or -1 are
		// rejected.
		if (!int.TryParse(uri.Substring(0, separator), out idLength) || idLength < 0)
		{
			throw new System.ArgumentException("Invalid item uri");
		}
		// Compares against the text after the separator, so the declared id length must fit
		// within the remaining characters.
		if (idLength > uri.Length - separator - 1)
		{
			throw new System.ArgumentException("Invalid item uri");
		}
		// For 3:abcXYZ the separator is at index 1, so Id is abc and the rest, XYZ, becomes
		// ChangeKey; an empty rest gives an empty ChangeKey.
		this.Id = uri.Substring(separator + 1, idLength);
		this.ChangeKey = uri.Substring(separator + 1 + idLength);
	}

	internal string ToUriString()
	{
		if (string.IsNullOrEmpty(this.Id))
		{
			return null;
		}
		// A null ChangeKey formats as nothing, so after parsing it comes back as an empty string.
		return string.Format("{0}:{1}{2}", new object[]
		{
			this.Id.Length,
			this.Id,
			this.ChangeKey
		});
	}
}
