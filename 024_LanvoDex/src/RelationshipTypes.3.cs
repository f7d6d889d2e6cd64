/// <summary>
/// Holds five package relationship-type strings: core properties, thumbnail, and the signature,
/// certificate and origin kinds for digital signatures. Being const, their values are copied into
/// the compiled code of each caller, so changing one needs those callers rebuilt.
/// </summary>
internal class RelationshipTypes {
    public const string CorePropertiesRelationshipType = "http://schemas.openxmlformats.org/package/2006/relationships/meta data/core-properties";

    public const string SignatureRelationshipType = "http://schemas.openxmlformats.org/package/2006/relationships/digit al-signature/signature";

    public const string CertificateRelationshipType = "http://schemas.openxmlformats.org/package/2006/relationships/digit al-signature/certificate";

    public const string OriginRelationshipType = "http://schemas.openxmlformats.org/package/2006/relationships/digit al-signature/origin";

    public const string ThumbnailRelationshipType = "http://schemas.openxmlformats.org/package/2006/relationships/meta data/thumbnail";
}
