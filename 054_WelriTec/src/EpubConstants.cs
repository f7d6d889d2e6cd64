/// <summary>
/// Gathers the fixed archive paths, XML element and attribute names, namespaces and media types
/// used to lay out an EPUB package: the OCF container file, the OPF package document with its
/// metadata, manifest, spine and guide, and the NCX table of contents. Every member is a
/// compile-time constant, so the public constructor holds no state and no member needs an instance.
/// </summary>
internal class EpubConstants
{
    public EpubConstants()
    {
    }

    /// <summary>
    /// This is the standard OCF location that EPUB readers open first; its rootfile full-path
    /// attribute has to name the package document, here ContentOpfPath.
    /// </summary>
    internal const string ContainerPartName = "META-INF/container.xml";

    internal const string OebpsFolder = "OEBPS/";

    /// <summary>
    /// This is literal text and is not built from OebpsFolder, so renaming that folder means
    /// editing this path and the other OEBPS paths by hand.
    /// </summary>
    internal const string ContentOpfPath = "OEBPS/content.opf";

    internal const string TocNcxPath = "OEBPS/toc.ncx";

    internal const string CoverFolder = "cover/";

    /// <summary>
    /// This equals OebpsFolder plus CoverFolder plus the file name, and the three values have to be
    /// kept in step by hand.
    /// </summary>
    internal const string CoverImagePath = "OEBPS/cover/CoverImage.jpeg";

    internal const string CoverPagePath = "OEBPS/cover/CoverPage.html";

    internal const string CoverImageId = "cover-image";

    internal const string ContainerElement = "container";

    internal const string ContainerNamespace = "urn:oasis:names:tc:opendocument:xmlns:container";

    internal const string VersionAttribute = "version";

    internal const string RootFilesElement = "rootfiles";

    internal const string RootFileElement = "rootfile";

    internal const string FullPathAttribute = "full-path";

    internal const string MediaTypeAttribute = "media-type";

    internal const string PropertiesAttribute = "properties";

    /// <summary>
    /// This is the media type of the package document, while EpubMediaType is the type the EPUB
    /// standard gives the whole archive.
    /// </summary>
    internal const string OpfMediaType = "application/oebps-package+xml";

    internal const string EpubMediaType = "application/epub+zip";

    internal const string NcxMediaType = "application/x-dtbncx+xml";

    internal const string XhtmlMediaType = "application/xhtml+xml";

    internal const string PackageElement = "package";

    internal const string OpfNamespace = "http://www.idpf.org/2007/opf";

    internal const string UniqueIdentifierAttribute = "unique-identifier";

    /// <summary>
    /// By the OPF rules, the package's unique-identifier attribute must match the id of a
    /// dc:identifier element.
    /// </summary>
    internal const string GuidIdentifier = "guid";

    internal const string XmlnsAttribute = "xmlns";

    internal const string XsiPrefix = "xsi";

    internal const string XsiNamespace = "http://www.w3.org/2001/XMLSchema-instance";

    internal const string MetadataElement = "metadata";

    internal const string DcPrefix = "dc";

    internal const string DcNamespace = "http://purl.org/dc/elements/1.1/";

    internal const string OpfPrefix = "opf";

    internal const string TitleElement = "title";

    internal const string CreatorElement = "creator";

    internal const string IdentifierElement = "identifier";

    internal const string IdAttribute = "id";

    internal const string LanguageElement = "language";

    internal const string TypeAttribute = "type";

    internal const string DctermsPrefix = "dcterms";

    internal const string Rfc3066Scheme = "RFC3066";

    internal const string ManifestElement = "manifest";

    internal const string ItemElement = "item";

    internal const string HrefAttribute = "href";

    internal const string SpineElement = "spine";

    internal const string ItemRefElement = "itemref";

    internal const string IdRefAttribute = "idref";

    /// <summary>
    /// This is the default namespace for the ncx root and differs from OpfNamespace, so elements of
    /// the two files must not share one namespace.
    /// </summary>
    internal const string NcxNamespace = "http://www.daisy.org/z3986/2005/ncx/";

    internal const string HeadElement = "head";

    internal const string MetaElement = "meta";

    internal const string NameAttribute = "name";

    internal const string ContentAttribute = "content";

    internal const string DtbMetaName = "dtb";

    internal const string DocTitleElement = "docTitle";

    internal const string DocAuthorElement = "docAuthor";

    internal const string TextElement = "text";

    internal const string NcxElement = "ncx";

    internal const string NavMapElement = "navMap";

    internal const string NavPointElement = "navPoint";

    internal const string NavLabelElement = "navLabel";

    internal const string SrcAttribute = "src";

    internal const string PlayOrderAttribute = "playOrder";

    /// <summary>
    /// NcxPublicId and NcxDtdUri are the public and system identifiers of the NCX 2005-1 DTD, so
    /// they should only change as a pair.
    /// </summary>
    internal const string NcxPublicId = "-//NISO//DTD ncx 2005-1//EN";

    internal const string NcxDtdUri = "http://www.daisy.org/z3986/2005/ncx-2005-1.dtd";

    internal const string GuideElement = "guide";

    internal const string ReferenceElement = "reference";
}
