/*
 * Exposes an XMP schema of type PagedTextSchema over an XmpMetadata. Each property turns an
 * integer key into a name through PdfNamedAction.b and fetches the matching structure, simple node
 * or array through the base helpers ᜀ and ᜅ. Nothing is cached here, so every access repeats the
 * lookup.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class PagedTextXmpSchema : XmpSchema
{
	public override XmpSchemaType SchemaType
	{
		get
		{
			return XmpSchemaType.PagedTextSchema;
		}
	}

	protected override string Prefix
	{
		get
		{
			int key = 6;
			return PdfNamedAction.b("", key);
		}
	}

	protected override string NamespaceUri
	{
		get
		{
			int key = 7;
			return PdfNamedAction.b("", key);
		}
	}

	public spr᫋ Dimensions
	{
		get
		{
			int key = 5;
			XmpStructure xmpStructure = ᜀ(PdfNamedAction.b("", key), XmpStructureType.Dimensions);
			// The as cast yields null when the structure returned is not an spr᫋.
			return xmpStructure as spr᫋;
		}
	}

	public int Level
	{
		get
		{
			int key = 18;
			XmpSimpleNode node = ᜅ(PdfNamedAction.b("", key));
			return node.ᜁ();
		}
		set
		{
			int key = 7;
			XmpSimpleNode node = ᜅ(PdfNamedAction.b("", key));
			node.ᜀ(value);
		}
	}

	public sprᩖ BagItems
	{
		get
		{
			int key = 10;
			sprᩖ items = ᜀ(PdfNamedAction.b("", key), XmpArrayType.Bag);
			return items;
		}
	}

	public sprᩖ SeqItems
	{
		get
		{
			int key = 4;
			sprᩖ items = ᜀ(PdfNamedAction.b("", key), XmpArrayType.Seq);
			return items;
		}
	}

	public sprᩖ ListItems
	{
		get
		{
			int key = 9;
			// Like SeqItems, this asks for a Seq array, but it uses the name from key 9.
			sprᩖ items = ᜀ(PdfNamedAction.b("", key), XmpArrayType.Seq);
			return items;
		}
	}

	protected internal PagedTextXmpSchema(XmpMetadata metadata)
		: base(metadata)
	{
	}
}
