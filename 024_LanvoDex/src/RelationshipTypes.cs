/// <summary>
/// Package relationship type URIs.
/// </summary>
internal class RelationshipTypes
{
	/// <summary>
	/// This is the Open Packaging Conventions relationship type for the package's core-properties
	/// part.
	/// </summary>
	public const string CorePropertiesRelationType = "http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties";
	/// <summary>
	/// Relationship type for a digital signature part.
	/// </summary>
	public const string SignatureRelationType = "http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/signature";
	/// <summary>
	/// Relationship type for the certificate used by a signature.
	/// </summary>
	public const string CertificateRelationType = "http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/certificate";
	/// <summary>
	/// Relationship type for the signature origin part, from which the signature parts are reached.
	/// </summary>
	public const string OriginRelationType = "http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/origin";
	/// <summary>
	/// Relationship type for the package thumbnail image.
	/// </summary>
	public const string ThumbnailRelationType = "http://schemas.openxmlformats.org/package/2006/relationships/metadata/thumbnail";
}
