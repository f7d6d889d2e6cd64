/*
 * Describes the XMP paged-text schema as an XmpSchema subclass. It reports
 * XmpSchemaType.PagedTextSchema and takes its prefix and namespace from encoded strings passed to
 * PdfDocumentActions.b. Each property hands a similar encoded name to a base-class helper, and all
 * reads go through the XmpMetadata passed to the constructor.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class PagedTextSchema2 : XmpSchema
{
    public override XmpSchemaType SchemaType
    {
        get { return XmpSchemaType.PagedTextSchema; }
    }

    protected override string Prefix
    {
        get { return PdfDocumentActions.b("團事分亘事從倘件亊亖伜从亘個倖", 9); }
    }

    protected override string NamespaceUri
    {
        get { return PdfDocumentActions.b("丁丄丏丅丒丁丄丙", 5); }
    }

    public sprᤫ Dimensions
    {
        get
        {
            return ᜀ(PdfDocumentActions.b("吡呕咑咓咐咑呓吔呕吚咚哝咑呕呕告吡呀咑吜呏", 17),
                XmpStructureType.Dimensions) as sprᤫ;
        }
    }

    public int PageCount
    {
        get
        {
            XmpValueNode node = ᜆ(PdfDocumentActions.b("团事分亘事从倘件亊亖伜从亘个倖", 9));
            return node.ᜄ();
        }
        set
        {
            XmpValueNode node =
                ᜆ(PdfDocumentActions.b("吡呕咑咓咐咑呓吔呕吚咚哝咑呕呕告吡呀咑吜呏", 17));
            node.ᜀ(value);
        }
    }

    /// <summary>
    /// Fonts is requested as a Bag, the unordered XMP array type, while Colorants and Swatches
    /// below ask for Seq, the ordered type.
    /// </summary>
    public sprṿ Fonts
    {
        get { return ᜀ(PdfDocumentActions.b("亙亗亜亘亄亙亗亘", 6), XmpArrayType.Bag); }
    }

    public sprṿ Colorants
    {
        get { return ᜀ(PdfDocumentActions.b("仩仹伕伌仩仹伌", 18), XmpArrayType.Seq); }
    }

    public sprṿ Swatches
    {
        get { return ᜀ(PdfDocumentActions.b("倌倎傢傲傧傺傹傧傶", 18), XmpArrayType.Seq); }
    }

    protected internal PagedTextSchema2(XmpMetadata A_0) : base(A_0)
    {
    }
}
