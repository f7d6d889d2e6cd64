/// <summary>
/// Holds Open Packaging Conventions relationship-type URIs for package metadata, digital signatures
/// and thumbnails as compile-time string constants.
/// </summary>
internal class OpcRelationshipTypes
{
    /// <summary>
    /// Being const, these values are copied into every calling assembly when it is compiled.
    /// </summary>
    public const string CorePropertiesRelType = "http://schemas.openxmlformats.org/package/2006/relationships/meta data/core-properties";
    public const string DigitalSignatureRelType = "http://schemas.openxmlformats.org/package/2006/relationships/digit al-signature/signature";
    public const string CertificateRelType = "http://schemas.openxmlformats.org/package/2006/relationships/digit al-signature/certificate";
    public const string DigitalSignatureOriginRelType = "http://schemas.openxmlformats.org/package/2006/relationships/digit al-signature/origin";
    public const string ThumbnailRelType = "http://schemas.openxmlformats.org/package/2006/relationships/meta data/thumbnail";
}
