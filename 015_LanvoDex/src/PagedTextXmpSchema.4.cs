/*
 * Reports itself as XmpSchemaType.PagedTextSchema and gives typed access to entries of that
 * schema. Namespace, Prefix and every entry accessor build their string through PdfNamedAction.b
 * from a small integer key. With that string the accessors fetch a structure of type Dimensions,
 * an XmpValue through ᜅ that is read or written as an int, or an array of type Bag or Seq through
 * ᜀ.
 */
using LanvoDex.Xmp;

internal class PagedTextXmpSchema : XmpSchema
{
    public override XmpSchemaType SchemaType()
    {
        return XmpSchemaType.PagedTextSchema;
    }

    protected override string Namespace()
    {
        int key = 6;
        return LanvoDex.Actions.PdfNamedAction.b("", key);
    }

    protected override string Prefix()
    {
        int key = 3;
        return LanvoDex.Actions.PdfNamedAction.b("", key);
    }

    public spr᫉ Dimensions()
    {
        int key = 9;
        XmpStructure structure = this.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), XmpStructureType.Dimensions);
        // The as cast yields null instead of throwing when the returned structure is not an spr᫉.
        return structure as spr᫉;
    }

    public int Count()
    {
        int key = 1;
        XmpValue value = this.ᜅ(LanvoDex.Actions.PdfNamedAction.b("", key));
        return value.ᜁ();
    }

    public void Count(int count)
    {
        int key = 11;
        XmpValue value = this.ᜅ(LanvoDex.Actions.PdfNamedAction.b("", key));
        value.ᜀ(count);
    }

    public sprᩘ Bag()
    {
        int key = 17;
        sprᩘ array = this.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), XmpArrayType.Bag);
        return array;
    }

    public sprᩘ Sequence()
    {
        int key = 6;
        sprᩘ array = this.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), XmpArrayType.Seq);
        return array;
    }

    public sprᩘ OrderedArray()
    {
        int key = 11;
        sprᩘ array = this.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), XmpArrayType.Seq);
        return array;
    }

    /// <summary>
    /// Only the metadata is passed on to the base constructor.
    /// </summary>
    protected internal PagedTextXmpSchema(XmpMetadata metadata)
        : base(metadata)
    {
    }
}
