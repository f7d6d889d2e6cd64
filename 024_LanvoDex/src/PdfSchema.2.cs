/*
 * Exposes the PDF schema's XMP properties, with Prefix and NamespaceUri identifying the schema to
 * the XmpSchema base. Each property fetches its entry through ᜅ with a key string, then reads or
 * writes the entry's value.
 */
using System;
using LanvoDex.Xmp;

internal class PdfSchema : XmpSchema
{
	public override XmpSchemaType SchemaType
	{
		get { return XmpSchemaType.PDFSchema; }
	}

	protected override string Prefix
	{
		get { return LanvoDex.Actions.PdfNamedAction.b("", 9); }
	}

	protected override string NamespaceUri
	{
		get { return LanvoDex.Actions.PdfNamedAction.b("", 0); }
	}

	public string Keywords
	{
		get
		{
			sprἕ entry = ᜅ(LanvoDex.Actions.PdfNamedAction.b("", 1));
			return entry.ᜆ();
		}
		set
		{
			// A null value throws ArgumentNullException before any entry is fetched or changed;
			// the other setters below do the same.
			if (value == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 5));
			}
			sprἕ entry = ᜅ(LanvoDex.Actions.PdfNamedAction.b("", 5));
			entry.ᜀ(value);
		}
	}

	public string Producer
	{
		get
		{
			sprἕ entry = ᜅ(LanvoDex.Actions.PdfNamedAction.b("", 16));
			return entry.ᜆ();
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 15));
			}
			sprἕ entry = ᜅ(LanvoDex.Actions.PdfNamedAction.b("", 15));
			entry.ᜀ(value);
		}
	}

	public string PdfVersion
	{
		get
		{
			sprἕ entry = ᜅ(LanvoDex.Actions.PdfNamedAction.b("", 17));
			return entry.ᜆ();
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 19));
			}
			sprἕ entry = ᜅ(LanvoDex.Actions.PdfNamedAction.b("", 19));
			entry.ᜀ(value);
		}
	}

	/// <summary>
	/// All storage and lookup go through the base class built from this metadata.
	/// </summary>
	protected internal PdfSchema(XmpMetadata metadata) : base(metadata)
	{
	}
}
