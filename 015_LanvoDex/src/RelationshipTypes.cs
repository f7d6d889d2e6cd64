/// <summary>
/// Holds Open Packaging Conventions relationship-type URIs as string constants. They cover core
/// properties, the thumbnail, and the signature, certificate and origin relationships used for
/// digital signatures.
/// </summary>
internal class RelationshipTypes
{
    public const string CorePropertiesRelType = "http://schemas.openxmlformats.org/package/2006/relationships/meta" +
        "data/core-properties";

    public const string SignatureRelType = "http://schemas.openxmlformats.org/package/2006/relationships/digi" +
        "tal-signature/signature";

    public const string CertificateRelType = "http://schemas.openxmlformats.org/package/2006/relationships/digi" +
        "tal-signature/certificate";

    public const string OriginRelType = "http://schemas.openxmlformats.org/package/2006/relationships/digi" +
        "tal-signature/origin";

    public const string ThumbnailRelType = "http://schemas.openxmlformats.org/package/2006/relationships/meta" +
        "data/thumbnail";
}
