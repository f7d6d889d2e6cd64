namespace LanvoDex.Xmp
{
    /// <summary>
    /// Xmp array type
    /// </summary>
    public enum XmpArrayType
    {
        /// <summary>
        /// "Unknown"
        /// </summary>
        Unknown,

        /// <summary>
        ///  "Bag"
        /// </summary>
        Bag,

        /// <summary>
        /// "Seq"
        /// </summary>
        Seq,

        /// <summary>
        ///  "Alt"
        /// </summary>
        Alt
    }

	/// <summary>
    /// Schema Types
    /// </summary>
    public enum XmpSchemaType
    {
        /// <summary>
        /// "Dublin Core Schema"
        /// </summary>
        DublinCoreSchema,
		
        /// <summary>
        ///  "Basic Schema"
        /// </summary>
        BasicSchema,
		
        /// <summary>
        ///  "Rights Management Schema"
        /// </summary>
        RightsManagementSchema,
		
        /// <summary>
        ///  "Basic Job Ticket Schema"
        /// </summary>
        BasicJobTicketSchema,
		
        /// <summary>
        /// Paged-Text Schema 
        /// </summary>
        PagedTextSchema,
		
        /// <summary>
        ///  PDF Schema
        /// </summary>
        PDFSchema,

        /// <summary>
        /// Custom Schema
        /// </summary>
        Custom
    }
	
	/// <summary>
    /// Structure Types
    /// </summary>
    public enum XmpStructureType
    {
        /// <summary>
        /// "Dimensions"
        /// </summary>
        Dimensions,
		
        /// <summary>
        /// "Font"
        /// </summary>
        Font,
		
        /// <summary>
        ///  "Colorant"
        /// </summary>
        Colorant,
		
        /// <summary>
        ///  "Thumbnail"
        /// </summary>
        Thumbnail,
		
        /// <summary>
        ///  "Job"
        /// </summary>
        Job
    }
}
