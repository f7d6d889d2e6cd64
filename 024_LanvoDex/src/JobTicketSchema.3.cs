/*
 * Supplies the prefix, namespace URI and schema type that the XmpSchema base uses for this schema.
 * Each read of GetBagArray calls CreateArray for a bag-typed array under a fixed property name.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class JobTicketSchema : XmpSchema
{
	public override XmpSchemaType SchemaType
	{
		get
		{
			return LanvoDex.Xmp.XmpSchemaType.BasicJobTicketSchema;
		}
	}

	protected override string Prefix
	{
		get
		{
			return PdfNamedAction.GetString("猐崒傔婍୎", 3);
		}
	}

	protected override string Uri
	{
		get
		{
			return PdfNamedAction.GetString("哐塒应摖掘冘嵚倜夞嵠崢幤଀", 13);
		}
	}

	public XmpBagArray GetBagArray
	{
		get
		{
			return this.CreateArray(LanvoDex.Actions.PdfNamedAction.GetString("匊檌畎滐", 11), LanvoDex.Xmp.XmpArrayType.Bag);
		}
	}

	protected internal JobTicketSchema(XmpMetadata metadata) : base(metadata)
	{
	}
}
