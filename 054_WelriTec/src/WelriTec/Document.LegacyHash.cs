// Written from its callers: the legacy editing-protection password hash of the document (the DOP readers
// DopSerializer/DocumentSettingsCodec read it as lKeyProtDoc, MS-DOC 2.7.1); the docx settings writer DocxPackageWriter.WriteProtection
// hashes it into w:documentProtection when it is set (no built reader sets it yet, so nothing is written).
namespace WelriTec
{
	public partial class Document
	{
		internal uint LegacyHash { get; set; }
	}
}
