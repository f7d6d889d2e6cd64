// Written from its caller (DocumentEncryptor.TransformDocumentStreams, the .doc decryptor): the FibBase values the
// decryptor reads ([MS-DOC] 2.5.2).
internal partial class FileInformationBlock
{
	// fObfuscated: the file is XOR obfuscated rather than RC4 encrypted.
	internal bool rbt
	{
		get { return IsObfuscated; }
	}

	// lKey: the XOR password verifier, or the size of the encryption header at the head of the table stream.
	internal int rbv
	{
		get { return EncryptionKey; }
	}

	// The table stream's name, as fWhichTblStm chooses it.
	internal string rdq()
	{
		return IsTableStreamOne ? "1Table" : "0Table";
	}
}
