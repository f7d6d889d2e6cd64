/*
 * Enumerates XMP schema kinds, structure kinds and array kinds. Bag, Seq and Alt are the RDF
 * container types, and Unknown is the default XmpArrayType.
 */
namespace LanvoDex.Xmp
{
    public enum XmpSchemaType
    {
        DublinCoreSchema,

        BasicSchema,

        RightsManagementSchema,

        BasicJobTicketSchema,

        PagedTextSchema,

        PDFSchema,

        Custom
    }


    public enum XmpStructureType
    {
        Dimensions,
        Font,
        Colorant,
        Thumbnail,
        Job
    }

    public enum XmpArrayType
    {
        Unknown,
        Bag,
        Seq,
        Alt
    }
}
