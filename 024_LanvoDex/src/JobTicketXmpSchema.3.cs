/*
 * Supplies an XMP schema of the basic job ticket type whose prefix, namespace URI and array
 * property name are decoded at runtime by PdfNamedAction.DecodeString, with CreateBag building an
 * unordered Bag array.
 */
using LanvoDex.Xmp;
using LanvoDex.Actions;
internal class JobTicketXmpSchema: XmpSchema
{
	public override XmpSchemaType SchemaType
	{
		get
		{
			return XmpSchemaType.BasicJobTicketSchema;
		}
	}

	protected override string Prefix
	{
		get
		{
			int length = 6;
			return PdfNamedAction.DecodeString("ℳ超逶⽸➺㭼ሾ㌀␂ᜄԆ㍈籊਌䝎屐㶒୔ᵖ㝘⥚", length);
		}
	}

	protected override string NamespaceUri
	{
		get
		{
			int length = 15;
			return PdfNamedAction.DecodeString("⁜", length);
		}
	}

	public XmpArrayNode CreateBag
	{
		get
		{
			XmpArrayNode bag;
			int length = 5;
			// Being a property getter, every read calls CreateArray again with the decoded name.
			bag = CreateArray(PdfNamedAction.DecodeString("⍞⹠ⵢ┤✦⽨⹪", length), XmpArrayType.Bag);
			return bag;
		}
	}

	protected internal JobTicketXmpSchema(XmpMetadata A_0): base(A_0)
	{
	}
}
