using System.Drawing.Imaging;

internal class JobTicketSchema : LanvoDex.Xmp.XmpSchema
{
	public override LanvoDex.Xmp.XmpSchemaType SchemaType
	{
		get
		{
			return LanvoDex.Xmp.XmpSchemaType.BasicJobTicketSchema;
		}
	}

	protected override string NamespaceUri
	{
		get
		{
			return LanvoDex.Actions.PdfNamedAction.Decode(sprсͪ.sprҳͺ, 19);
		}
	}

	protected override string Prefix
	{
		get
		{
			return LanvoDex.Actions.PdfNamedAction.Decode(sprśͺ.sprׯͩ, 3);
		}
	}

	public XmpArrayProperty CreateBag
	{
		get
		{
			return base.GetArray(LanvoDex.Actions.PdfNamedAction.Decode(sprśͺ.sprܲͩ, 14), LanvoDex.Xmp.XmpArrayType.Bag);
		}
	}

	protected internal JobTicketSchema(LanvoDex.Xmp.XmpMetadata A_0) : base(A_0)
	{
	}
}
