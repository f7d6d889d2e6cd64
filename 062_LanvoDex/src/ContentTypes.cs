/// <summary>
/// Lists the MIME content types that label each kind of part in an XPS package, which follows Open
/// Packaging Conventions: package metadata, the fixed document sequence, documents and pages,
/// fonts, images, color profiles, print tickets, resource dictionaries and document structure
/// parts.
/// </summary>
internal class ContentTypes {
	/// <summary>
	/// Core properties use the Open Packaging Conventions namespace rather than the XPS one,
	/// because they describe package metadata that any OPC format can carry.
	/// </summary>
	public const string CorePropertiesType = "application/vnd.openxmlformats-package.core-properties+xml";

	public const string FixedDocumentType = "application/vnd.ms-package.xps-fixeddocument+xml";

	public const string FixedDocumentSequenceType = "application/vnd.ms-package.xps-fixeddocumentsequence+xml";

	public const string FixedPageType = "application/vnd.ms-package.xps-fixedpage+xml";

	public const string DiscardControlType = "application/vnd.ms-package.xps-discard-control+xml";

	/// <summary>
	/// Document structure and story fragment parts carry the optional logical outline of the
	/// content, separate from the fixed page markup.
	/// </summary>
	public const string DocumentStructureType = "application/vnd.ms-package.xps-documentstructure+xml";

	public const string OpenTypeFont = "application/vnd.ms-opentype";

	public const string IccProfile = "application/vnd.ms-color.iccprofile";

	public const string JpegImage = "image/jpeg";

	public const string ObfuscatedOpenType = "application/vnd.ms-package.obfuscated-opentype";

	public const string PngImage = "image/png";

	public const string PrintTicket = "application/vnd.ms-printing.printticket+xml";

	public const string ResourceDictionary = "application/vnd.ms-package.xps-resourcedictionary+xml";

	public const string StoryFragments = "application/vnd.ms-package.xps-storyfragments+xml";

	public const string TiffImage = "image/tiff";

	public const string JpegImageAlternate = "image/jpeg";

	public const string HdPhoto = "image/vnd.ms-photo";
}
