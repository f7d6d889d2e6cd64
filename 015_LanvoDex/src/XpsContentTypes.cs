/// <summary>
/// Holds the MIME content-type strings used to label parts of an XPS package: document sequence,
/// documents, pages, resources, fonts, images, color profiles, print tickets, structure and
/// discard-control parts, plus the packaging core-properties type. JpegContentType and
/// JpgContentType hold the same "image/jpeg" value, so a part's type matches either name. Instances
/// carry no state, and the constructor does nothing.
/// </summary>
internal class XpsContentTypes
{
    public const string CorePropertiesContentType = "application/vnd.openxmlformats-package.core-properties+xml";
    public const string FixedDocumentContentType = "application/vnd.ms-package.xps-fixeddocument+xml";
    public const string FixedDocumentSequenceContentType = "application/vnd.ms-package.xps-fixeddocumentsequence+xml";
    public const string FixedPageContentType = "application/vnd.ms-package.xps-fixedpage+xml";
    public const string DiscardControlContentType = "application/vnd.ms-package.xps-discard-control+xml";
    public const string DocumentStructureContentType = "application/vnd.ms-package.xps-documentstructure+xml";
    public const string OpenTypeFontContentType = "application/vnd.ms-opentype";
    public const string IccProfileContentType = "application/vnd.ms-color.iccprofile";
    public const string JpegContentType = "image/jpeg";
    public const string ObfuscatedOpenTypeContentType = "application/vnd.ms-package.obfuscated-opentype";
    public const string PngContentType = "image/png";
    public const string PrintTicketContentType = "application/vnd.ms-printing.printticket+xml";
    public const string ResourceDictionaryContentType = "application/vnd.ms-package.xps-resourcedictionary+xml";
    public const string StoryFragmentsContentType = "application/vnd.ms-package.xps-storyfragments+xml";
    public const string TiffContentType = "image/tiff";
    public const string JpgContentType = "image/jpeg";
    public const string HdPhotoContentType = "image/vnd.ms-photo";
    public XpsContentTypes()
    {
    }
}
