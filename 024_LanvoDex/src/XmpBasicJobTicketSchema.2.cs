/*
 * Binds an XMP schema to its namespace URI and the "stJob" prefix, and exposes JobRef as an
 * unordered bag array read through the base GetArray.
 */
using LanvoDex.Xmp;

internal class XmpBasicJobTicketSchema : XmpSchema
{
	public override XmpSchemaType SchemaType
	{
		get
		{
			return XmpSchemaType.BasicJobTicketSchema;
		}
	}

	protected override string NamespaceUri
	{
		get
		{
			return "http://ns.adobe.com/xap/1.0/t/pg/";
		}
	}

	protected override string Prefix
	{
		get
		{
			return "stJob";
		}
	}

	public XmpArrayValue JobRef
	{
		get
		{
			return base.GetArray("JobRef", XmpArrayType.Bag);
		}
	}

	protected internal XmpBasicJobTicketSchema(XmpMetadata metadata) : base(metadata)
	{
	}
}
