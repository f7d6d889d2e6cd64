/*
 * Selects one of six predefined XMP schemas, or Custom as 6.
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
}
