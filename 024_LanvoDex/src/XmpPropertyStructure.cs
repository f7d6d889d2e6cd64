/*
 * Exposes typed XMP properties of one structure. Each string property builds its node name through
 * PdfNamedAction.Decrypt, fetches that node with the base class's GetCreateNode, and reads or
 * writes its Value. Setters reject null with ArgumentNullException before any node is touched, so
 * a failed set leaves the structure unchanged. Enabled uses BoolValue instead of Value, and Items
 * asks for an array node of type Seq. Construction is passed straight to XmpStructure.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpPropertyStructure : XmpStructure
{
	protected override string Label
	{
		get
		{
			return PdfNamedAction.Decrypt("", 3);
		}
	}

	protected override string Description
	{
		get
		{
			return PdfNamedAction.Decrypt("", 12);
		}
	}

	public string Title
	{
		get
		{
			XmpValueNode simple = GetCreateNode(PdfNamedAction.Decrypt("", 14));
			return simple.Value;
		}
		// A null value throws before GetCreateNode runs, so no node is fetched or changed for it.
		set
		{
			if (value == null)
				throw new ArgumentNullException(PdfNamedAction.Decrypt("", 11));

			XmpValueNode simple = GetCreateNode(PdfNamedAction.Decrypt("", 11));
			simple.Value = value;
		}
	}

	public string Uri
	{
		set
		{
			if (value == null)
				throw new ArgumentNullException(PdfNamedAction.Decrypt("", 17));

			XmpValueNode simple = GetCreateNode(PdfNamedAction.Decrypt("", 17));
			simple.Value = value;
		}
	}

	public string Author
	{
		get
		{
			XmpValueNode simple = GetCreateNode(PdfNamedAction.Decrypt("", 18));
			return simple.Value;
		}
		set
		{
			if (value == null)
				throw new ArgumentNullException(PdfNamedAction.Decrypt("", 8));

			XmpValueNode simple = GetCreateNode(PdfNamedAction.Decrypt("", 8));
			simple.Value = value;
		}
	}

	public string Subject
	{
		get
		{
			XmpValueNode simple = GetCreateNode(PdfNamedAction.Decrypt("", 14));
			return simple.Value;
		}
		set
		{
			if (value == null)
				throw new ArgumentNullException(PdfNamedAction.Decrypt("", 13));

			XmpValueNode simple = GetCreateNode(PdfNamedAction.Decrypt("", 13));
			simple.Value = value;
		}
	}

	public string Keywords
	{
		get
		{
			XmpValueNode simple = GetCreateNode(PdfNamedAction.Decrypt("", 17));
			return simple.Value;
		}
	}

	public string Creator
	{
		get
		{
			XmpValueNode simple = GetCreateNode(PdfNamedAction.Decrypt("", 10));
			return simple.Value;
		}
		set
		{
			if (value == null)
				throw new ArgumentNullException(PdfNamedAction.Decrypt("", 8));

			XmpValueNode simple = GetCreateNode(PdfNamedAction.Decrypt("", 8));
			simple.Value = value;
		}
	}

	public string Producer
	{
		get
		{
			XmpValueNode simple = GetCreateNode(PdfNamedAction.Decrypt("", 18));
			return simple.Value;
		}
	}

	/// <summary>
	/// Unlike the string properties, a bool cannot be null, so the setter has no guard and writes
	/// straight to BoolValue.
	/// </summary>
	public bool Enabled
	{
		get
		{
			XmpValueNode simple = GetCreateNode(PdfNamedAction.Decrypt("", 4));
			return simple.BoolValue;
		}
		set
		{
			XmpValueNode simple = GetCreateNode(PdfNamedAction.Decrypt("", 2));
			simple.BoolValue = value;
		}
	}

	public void SetLabel(string value)
	{
		if (value == null)
			throw new ArgumentNullException(PdfNamedAction.Decrypt("", 8));

		XmpValueNode simple = GetCreateNode(PdfNamedAction.Decrypt("", 8));
		simple.Value = value;
	}

	public XmpArrayNode Items
	{
		get
		{
			// Seq marks the array as ordered in XMP terms, as opposed to an unordered bag.
			XmpArrayNode array = GetCreateArray(PdfNamedAction.Decrypt("", 13), XmpArrayType.Seq);
			return array;
		}
	}

	/// <summary>
	/// All arguments, including the initialize flag, go unchanged to the XmpStructure constructor.
	/// </summary>
	internal XmpPropertyStructure(XmpMetadata parent, XmlNode node, string nsPrefix, string nsURI, string schemaName,
		bool initialize)
		: base(parent, node, nsPrefix, nsURI, schemaName, initialize)
	{
	}

	/// <summary>
	/// Empty override, so this type adds nothing of its own to entity setup.
	/// </summary>
	protected override void InitializeEntities()
	{
	}
}
