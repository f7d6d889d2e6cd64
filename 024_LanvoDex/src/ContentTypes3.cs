/// <summary>
/// Holds the package-level content type strings from the Open Packaging Conventions as compile-time
/// constants: core properties, relationships, and the digital signature certificate, origin and XML
/// signature parts.
/// </summary>
internal class ContentTypes3
{
    public const string CorePropertiesContentType = "application/vnd.openxmlformats-package.core-properties+xml";

    public const string DigitalSignatureCertificateContentType = "application/vnd.openxmlformats-package.digital-signature-certificate";

    public const string DigitalSignatureOriginContentType = "application/vnd.openxmlformats-package.digital-signature-origin";

    public const string DigitalSignatureXmlSignatureContentType = "application/vnd.openxmlformats-package.digital-signature-xmlsignature+xml";

    public const string RelationshipsContentType = "application/vnd.openxmlformats-package.relationships+xml";
}
