/// <summary>
/// String constants for package relationship types: core properties, digital signature, signature
/// certificate, signature origin and thumbnail.
/// </summary>
internal class PackageRelationshipTypes
{
	public const string CorePropertiesRelType = "http://schemas.openxmlformats.org/package/2006/relationships/meta\u0000data/core-properties";

	public const string SignatureRelType = "http://schemas.openxmlformats.org/package/2006/relationships/digit\u0000al-signature/signature";

	public const string SignatureCertificateRelType = "http://schemas.openxmlformats.org/package/2006/relationships/digit\u0000al-signature/certificate";

	public const string SignatureOriginRelType = "http://schemas.openxmlformats.org/package/2006/relationships/digit\u0000al-signature/origin";

	public const string ThumbnailRelType = "http://schemas.openxmlformats.org/package/2006/relationships/meta\u0000data/thumbnail";
}
