/*
 * Exposes the XMP basic schema as typed properties over the metadata given to the constructor.
 * Each property passes a key string to a base-class helper and reads or writes the result. Array
 * properties request either the Bag or the Alt array type. The string and Uri setters reject null
 * before writing.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpBasicSchema : XmpSchema
{
	public override XmpSchemaType SchemaType
	{
		get
		{
			return XmpSchemaType.BasicSchema;
		}
	}

	protected override string Prefix
	{
		get
		{
			return PdfNamedAction.b("°", 6);
		}
	}

	protected override string NamespaceUri
	{
		get
		{
			// Evaluated on every get. The namespace returned depends on whether the current XML
			// text contains a given string, so it can change as the document changes.
			if (Xmp.XmlData.InnerXml.ToString().Contains(PdfNamedAction.b("¼", 9)))
			{
				return PdfNamedAction.b("£", 9);
			}
			return PdfNamedAction.b("¾", 9);
		}
	}

	public sprᯱ Contributors
	{
		get
		{
			return ᜀ(PdfNamedAction.b("¤", 19), XmpArrayType.Bag);
		}
	}

	public sprᯱ Creators
	{
		get
		{
			return ᜀ(PdfNamedAction.b("△", 13), XmpArrayType.Bag);
		}
	}

	public string Title
	{
		get
		{
			return ᜅ(PdfNamedAction.b("▷", 0)).ᜆ();
		}
		set
		{
			// Null is refused with ArgumentNullException before anything is written. The same key
			// string serves as the exception's parameter name.
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("♬", 5));
			}
			ᜅ(PdfNamedAction.b("♬", 5)).ᜀ(value);
		}
	}

	public string Creator
	{
		get
		{
			return ᜅ(PdfNamedAction.b("△", 19)).ᜆ();
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("⏸", 11));
			}
			ᜅ(PdfNamedAction.b("⏸", 11)).ᜀ(value);
		}
	}

	public string Description
	{
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("♕", 3));
			}
			ᜅ(PdfNamedAction.b("♕", 3)).ᜀ(value);
		}
	}

	public Uri Source
	{
		get
		{
			return ᜅ(PdfNamedAction.b("♕", 3)).ᜃ();
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("™", 18));
			}
			ᜅ(PdfNamedAction.b("™", 18)).ᜀ(value);
		}
	}

	public string Keywords
	{
		get
		{
			return ᜅ(PdfNamedAction.b("△", 12)).ᜆ();
		}
	}

	public DateTime CreateDate
	{
		get
		{
			return ᜅ(PdfNamedAction.b("△", 17)).ᜂ();
		}
	}

	public DateTime ModifyDate
	{
		set
		{
			// DateTime is a value type, so the date setters need no null check.
			ᜅ(PdfNamedAction.b("£", 18)).ᜀ(value);
		}
	}

	public DateTime MetadataDate
	{
		get
		{
			return ᜅ(PdfNamedAction.b("▷", 14)).ᜂ();
		}
	}

	public DateTime ReleaseDate
	{
		set
		{
			ᜅ(PdfNamedAction.b("©", 1)).ᜀ(value);
		}
	}

	public DateTime Issued
	{
		get
		{
			return ᜅ(PdfNamedAction.b("£", 12)).ᜂ();
		}
	}

	public DateTime Published
	{
		set
		{
			ᜅ(PdfNamedAction.b("£", 8)).ᜀ(value);
		}
	}

	public sprᯱ Alternatives
	{
		get
		{
			return ᜀ(PdfNamedAction.b("£", 10), XmpArrayType.Alt);
		}
	}

	public sprᯱ Subjects
	{
		get
		{
			return ᜀ(PdfNamedAction.b("▷", 17), XmpArrayType.Bag);
		}
	}

	/// <summary>
	/// Protected internal, so only this assembly or subclasses create instances; the metadata is
	/// handed on to XmpSchema.
	/// </summary>
	protected internal XmpBasicSchema(XmpMetadata metadata)
		: base(metadata)
	{
	}
}
