/*
 * Presents text, boolean and array fields of an XMP structure. Each property turns an integer key
 * into a name through PdfNamedAction.b and fetches the simple node for that name with ᜇ. Strings
 * are read through ᜆ and booleans through ᜀ, and values are written through ᜀ. String setters
 * throw ArgumentNullException before any node is touched. InitializeEntities is empty, so no child
 * entries are prepared ahead of property access.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpTextStructure : XmpStructure
{
	internal XmpTextStructure(XmpMetadata metadata, XmlNode parent, string prefix, string name, string namespaceUri, bool inline)
		: base(metadata, parent, prefix, name, namespaceUri, inline)
	{
	}

	protected override void InitializeEntities()
	{
	}

	protected override string Prefix
	{
		get
		{
			int key = 14;
			return PdfNamedAction.b("", key);
		}
	}

	protected override string NamespaceUri
	{
		get
		{
			int key = 16;
			return PdfNamedAction.b("", key);
		}
	}

	public string Title
	{
		get
		{
			int key = 9;
			XmpSimpleNode node = ᜇ(PdfNamedAction.b("", key));
			return node.ᜆ();
		}
		set
		{
			int key = 14;
			if (value == null)
			{
				// The string for the key serves both as the exception's parameter name and as the
				// node name below.
				throw new ArgumentNullException(PdfNamedAction.b("", key));
			}
			XmpSimpleNode node = ᜇ(PdfNamedAction.b("", key));
			node.ᜀ(value);
		}
	}

	/// <summary>
	/// Write-only: there is no getter, so the value can only be read back through other means.
	/// </summary>
	public string Subject
	{
		set
		{
			int key = 10;
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", key));
			}
			XmpSimpleNode node = ᜇ(PdfNamedAction.b("", key));
			node.ᜀ(value);
		}
	}

	public string Author
	{
		get
		{
			int key = 19;
			XmpSimpleNode node = ᜇ(PdfNamedAction.b("", key));
			return node.ᜆ();
		}
		set
		{
			int key = 0;
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", key));
			}
			XmpSimpleNode node = ᜇ(PdfNamedAction.b("", key));
			node.ᜀ(value);
		}
	}

	public string Keywords
	{
		get
		{
			int key = 8;
			XmpSimpleNode node = ᜇ(PdfNamedAction.b("", key));
			return node.ᜆ();
		}
		set
		{
			int key = 3;
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", key));
			}
			XmpSimpleNode node = ᜇ(PdfNamedAction.b("", key));
			node.ᜀ(value);
		}
	}

	/// <summary>
	/// Read-only here, like Rights: no setter is provided.
	/// </summary>
	public string Creator
	{
		get
		{
			int key = 11;
			XmpSimpleNode node = ᜇ(PdfNamedAction.b("", key));
			return node.ᜆ();
		}
	}

	public string Producer
	{
		get
		{
			int key = 4;
			XmpSimpleNode node = ᜇ(PdfNamedAction.b("", key));
			return node.ᜆ();
		}
		set
		{
			int key = 0;
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", key));
			}
			XmpSimpleNode node = ᜇ(PdfNamedAction.b("", key));
			node.ᜀ(value);
		}
	}

	public string Rights
	{
		get
		{
			int key = 13;
			XmpSimpleNode node = ᜇ(PdfNamedAction.b("", key));
			return node.ᜆ();
		}
	}

	public bool Enabled
	{
		get
		{
			int key = 18;
			XmpSimpleNode node = ᜇ(PdfNamedAction.b("", key));
			// The parameterless ᜀ overload returns the node's value as a bool. The setter uses the
			// bool overload under the same key.
			return node.ᜀ();
		}
		set
		{
			int key = 18;
			XmpSimpleNode node = ᜇ(PdfNamedAction.b("", key));
			node.ᜀ(value);
		}
	}

	public string Description
	{
		set
		{
			int key = 18;
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", key));
			}
			XmpSimpleNode node = ᜇ(PdfNamedAction.b("", key));
			node.ᜀ(value);
		}
	}

	public sprᩖ Tags
	{
		get
		{
			int key = 17;
			// The array is requested as an ordered Seq, unlike a Bag.
			sprᩖ items = ᜀ(PdfNamedAction.b("", key), XmpArrayType.Seq);
			return items;
		}
	}
}
