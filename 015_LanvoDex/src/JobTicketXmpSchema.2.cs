/*
 * Describes an XMP schema with a fixed schema type, namespace and preferred prefix, and exposes
 * one array property of bag type.
 */
using LanvoDex.Xmp;

internal class JobTicketXmpSchema : XmpSchema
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
			return "xmpTPg";
		}
	}

	protected override string PreferredPrefix
	{
		get
		{
			return "netl7odnl";
		}
	}

	/// <summary>
	/// Each read calls CreateArray again, for the maxPageSize property with the bag array type.
	/// </summary>
	public XmpArrayNode CreateBag
	{
		get
		{
			return base.CreateArray("maxPageSize", XmpArrayType.Bag);
		}
	}

	protected internal JobTicketXmpSchema(XmpMetadata metadata)
		: base(metadata)
	{
	}
}
