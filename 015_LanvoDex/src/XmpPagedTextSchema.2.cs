/*
 * Declares an XMP schema of PagedTextSchema type whose namespace, prefix and property names are
 * all fetched from PdfNamedAction.b. Its members expose a Dimensions structure, a page count and
 * three arrays, one bag and two sequences, through the base class getters.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpPagedTextSchema : XmpSchema
{
	protected internal XmpPagedTextSchema(XmpMetadata metadata) : base(metadata)
	{
	}

	public override XmpSchemaType SchemaType
	{
		get
		{
			return XmpSchemaType.PagedTextSchema;
		}
	}

	protected override string XmlNamespace
	{
		get
		{
			return PdfNamedAction.b("", 19);
		}
	}

	protected override string Prefix
	{
		get
		{
			return PdfNamedAction.b("", 11);
		}
	}

	public DimensionsStructure Dimensions
	{
		get
		{
			XmpStructure structure = GetStructure(PdfNamedAction.b("", 8), XmpStructureType.Dimensions);
			// Returns null when the structure found isn't a DimensionsStructure, because the cast
			// is made with as.
			return structure as DimensionsStructure;
		}
	}

	public int PageCount
	{
		get
		{
			XmpProperty property = GetProperty(PdfNamedAction.b("", 19));
			return property.GetValue();
		}
		set
		{
			XmpProperty property = GetProperty(PdfNamedAction.b("", 17));
			property.SetValue(value);
		}
	}

	public XmpArrayItems Bag
	{
		get
		{
			return GetArray(PdfNamedAction.b("", 9), XmpArrayType.Bag);
		}
	}

	public XmpArrayItems Sequence
	{
		get
		{
			return GetArray(PdfNamedAction.b("", 2), XmpArrayType.Seq);
		}
	}

	public XmpArrayItems Pages
	{
		get
		{
			return GetArray(PdfNamedAction.b("", 17), XmpArrayType.Seq);
		}
	}
}
