/// <summary>
/// Holds Open Packaging Conventions content type strings for package core properties, relationship
/// parts and the three digital signature parts: certificate, origin and XML signature.
/// </summary>
internal class OpcContentTypes
{
	public const string ContentTypeCoreProperties = "application/vnd.openxmlformats-package.core-properties+xml";

	public const string ContentTypeDigitalSignatureCertificate = "application/vnd.openxmlformats-package.digital-signature-certificate";

	public const string ContentTypeDigitalSignatureOrigin = "application/vnd.openxmlformats-package.digital-signature-origin";

	public const string ContentTypeDigitalSignatureXmlSignature = "application/vnd.openxmlformats-package.digital-signature-xmlsignature+xml";

	public const string ContentTypeRelationships = "application/vnd.openxmlformats-package.relationships+xml";
}
