/*
 * Exposes the basic XMP schema over an XmpMetadata object, with each property mapped to a named
 * entry. Text, rating, URI and date properties go through fmn and its typed get and set calls. The
 * keyword, contributor, description and tag lists go through fmp as Bag arrays, except
 * descriptions, which use Alt. Text and URI setters reject null with ArgumentNullException, while
 * date setters accept any value.
 */
using System;

internal class XmpDocumentSchema : LanvoDex.Xmp.XmpSchema
{
	public override LanvoDex.Xmp.XmpSchemaType SchemaType
	{
		get
		{
			return LanvoDex.Xmp.XmpSchemaType.BasicSchema;
		}
	}

	protected override string NamespaceUri
	{
		get
		{
			return LanvoDex.Actions.PdfNamedAction.b("", 14);
		}
	}

	protected override string ResolvePrefix
	{
		get
		{
			// Searches the metadata's serialized InnerXml for a prefix string before choosing
			// which prefix to return.
			if (Xmp.XmlData.InnerXml.ToString().Contains(LanvoDex.Actions.PdfNamedAction.b("", 1)))
			{
				return LanvoDex.Actions.PdfNamedAction.b("", 1);
			}
			return LanvoDex.Actions.PdfNamedAction.b("", 1);
		}
	}

	public XmpArrayProperty2 Keywords
	{
		get
		{
			return fmp(LanvoDex.Actions.PdfNamedAction.b("", 14), LanvoDex.Xmp.XmpArrayType.Bag);
		}
	}

	public XmpArrayProperty2 Contributors
	{
		get
		{
			return fmp(LanvoDex.Actions.PdfNamedAction.b("", 14), LanvoDex.Xmp.XmpArrayType.Bag);
		}
	}

	public string Title
	{
		get
		{
			return fmn(LanvoDex.Actions.PdfNamedAction.b("", 10)).GetText();
		}
		set
		{
			// Null is rejected before any entry is touched, so a failed set leaves the metadata as
			// it was.
			if (value == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));
			}
			fmn(LanvoDex.Actions.PdfNamedAction.b("", 6)).SetText(value);
		}
	}

	public string Rating
	{
		get
		{
			return fmn(LanvoDex.Actions.PdfNamedAction.b("", 1)).GetText();
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));
			}
			fmn(LanvoDex.Actions.PdfNamedAction.b("", 11)).SetText(value);
		}
	}

	public Uri Website
	{
		get
		{
			return fmn(LanvoDex.Actions.PdfNamedAction.b("", 8)).GetUri();
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
			}
			fmn(LanvoDex.Actions.PdfNamedAction.b("", 1)).SetUri(value);
		}
	}

	public string Label
	{
		get
		{
			return fmn(LanvoDex.Actions.PdfNamedAction.b("", 17)).GetText();
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 10));
			}
			fmn(LanvoDex.Actions.PdfNamedAction.b("", 10)).SetText(value);
		}
	}

	public DateTime ModifiedDate
	{
		get
		{
			return fmn(LanvoDex.Actions.PdfNamedAction.b("", 10)).GetDate();
		}
		set
		{
			// Dates have no null check because DateTime is a value type, so any value, including
			// the default, is written.
			fmn(LanvoDex.Actions.PdfNamedAction.b("", 2)).SetDate(value);
		}
	}

	public DateTime CreatedDate
	{
		get
		{
			return fmn(LanvoDex.Actions.PdfNamedAction.b("", 7)).GetDate();
		}
		set
		{
			fmn(LanvoDex.Actions.PdfNamedAction.b("", 18)).SetDate(value);
		}
	}

	public DateTime ReleaseDate
	{
		get
		{
			return fmn(LanvoDex.Actions.PdfNamedAction.b("", 3)).GetDate();
		}
		set
		{
			fmn(LanvoDex.Actions.PdfNamedAction.b("", 12)).SetDate(value);
		}
	}

	public XmpArrayProperty2 Descriptions
	{
		get
		{
			// Descriptions use an Alt array, which in XMP holds alternatives such as language
			// variants, unlike the Bag lists used for keywords and tags.
			return fmp(LanvoDex.Actions.PdfNamedAction.b("", 16), LanvoDex.Xmp.XmpArrayType.Alt);
		}
	}

	public XmpArrayProperty2 Tags
	{
		get
		{
			return fmp(LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Xmp.XmpArrayType.Bag);
		}
	}

	/// <summary>
	/// Only hands the metadata to the base class; this class declares no fields of its own.
	/// </summary>
	protected internal XmpDocumentSchema(LanvoDex.Xmp.XmpMetadata metadata) : base(metadata)
	{
	}
}
