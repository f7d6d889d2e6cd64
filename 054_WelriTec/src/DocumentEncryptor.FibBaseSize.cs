// Written from its caller (WordDocumentWriter.SetFlag, the .doc save with a password): the save side of the .doc RC4
// encryption ([MS-DOC] 2.2.6.2, [MS-OFFCRYPTO] 2.3.6) over the writer's own table, WordDocument and Data streams. The
// caller's DocumentStreamWriter is DocumentEncryptor, the .doc decryptor;
// the header, key and cipher are DocumentEncryptor's (WriteEncryptionHeader, TransformStream).
using System.IO;

internal partial class DocumentEncryptor
{
	// The size of the RC4 EncryptionHeader (version, salt, verifier, verifier hash) at the head of the table stream: the FIB's lKey.
	private const int Rc4HeaderSize = 52;

	// The size of the FibBase at the head of the WordDocument stream, which stays plain.
	private const int FibBaseSize = 68;

	private MemoryStream tableStream;

	private MemoryStream wordDocumentStream;

	private MemoryStream dataStream;

	private FileInformationBlock fib;

	/// <summary>
	/// An encryptor of the streams a .doc is saved with; the table stream starts with room for the encryption header.
	/// </summary>
	internal DocumentEncryptor(MemoryStream table, MemoryStream wordDocument, MemoryStream data, FileInformationBlock fib)
	{
		this.tableStream = table;
		this.wordDocumentStream = wordDocument;
		this.dataStream = data;
		this.fib = fib;
	}

	/// <summary>
	/// Encrypts the three streams with <paramref name="password" />: the FIB's lKey becomes the header size, the header is
	/// written at the head of the table stream, and all but the header and the FibBase is RC4 encrypted in 512-byte blocks.
	/// </summary>
	internal void Encrypt(string password)
	{
		this.fib.EncryptionKey = Rc4HeaderSize;
		this.wordDocumentStream.Position = 0L;
		this.fib.WriteHeader(this.wordDocumentStream);
		this.tableStream.Position = 0L;
		this.WriteEncryptionHeader(new BinaryWriter(this.tableStream), password);
		Rc4Cipher cipher = new Rc4Cipher();
		this.EncryptStream(cipher, this.tableStream, Rc4HeaderSize);
		this.EncryptStream(cipher, this.wordDocumentStream, FibBaseSize);
		this.EncryptStream(cipher, this.dataStream, 0);
	}

	internal MemoryStream EncryptedTable()
	{
		return this.tableStream;
	}

	internal MemoryStream EncryptedWord()
	{
		return this.wordDocumentStream;
	}

	internal MemoryStream EncryptedData()
	{
		return this.dataStream;
	}

	// As EncryptStream over the storage: the plain head is kept as it was.
	private void EncryptStream(Rc4Cipher cipher, MemoryStream stream, int headerSize)
	{
		if (stream == null)
		{
			return;
		}
		byte[] array = new byte[headerSize];
		stream.Position = 0L;
		stream.Read(array, 0, headerSize);
		this.TransformStream(cipher, stream);
		stream.Position = 0L;
		stream.Write(array, 0, headerSize);
	}
}
