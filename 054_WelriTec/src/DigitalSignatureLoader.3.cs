/// <summary>
/// Reads a document's digital signatures into a collection, first from every XML stream in a
/// sub-storage, then from one binary stream at the root. Each pass returns without change if its
/// storage or stream is absent. The binary pass skips an optional header of marker-led records,
/// then decodes signatures until a zero marker, giving each a content hash computed from the root
/// storage.
/// </summary>
internal class DigitalSignatureLoader
{
	private DigitalSignatureLoader()
	{
	}

	internal static void Load(DocumentStorage storage, WelriTec.Fields.Shape.DigitalSignatures signatures)
	{
		LoadXmlSignatures(storage, signatures);
		LoadBinarySignatures(storage, signatures);
	}

	private static void LoadXmlSignatures(DocumentStorage storage, WelriTec.Fields.Shape.DigitalSignatures signatures)
	{
		StorageStreamMap signatureStorage = storage.GetRootStorage().GetSubStorage(WelriTec.BookmarkStart.DecodeString(string.Empty, 0));
		if (signatureStorage == null)
		{
			return;
		}
		foreach (string id in signatureStorage.GetKeyList())
		{
			// Each stream gets its own resolver over the whole document storage.
			XmlSignatureParser.Parse(signatureStorage.GetStream(id), new StoragePartResolver(storage), signatures);
		}
	}

	private static void LoadBinarySignatures(DocumentStorage storage, WelriTec.Fields.Shape.DigitalSignatures signatures)
	{
		System.IO.Stream stream = storage.GetRootStorage().GetStream(WelriTec.BookmarkStart.DecodeString(string.Empty, 1));
		if (stream == null)
		{
			return;
		}
		System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(stream, System.Text.Encoding.Unicode);
		int length = binaryReader.ReadInt32();
		// The length only decides whether a header is present; zero or negative skips nothing.
		SkipHeader(binaryReader, length);
		binaryReader.ReadInt32();
		SignatureContext context = new SignatureContext(storage.GetRootStorage());
		ReadSignatures(binaryReader, signatures, context.GetContentHash());
	}

	private static void SkipHeader(System.IO.BinaryReader reader, int length)
	{
		if (length <= 0)
		{
			return;
		}
		reader.ReadInt32();
		reader.ReadInt32();
		int marker = reader.ReadInt32();
		while (marker != 0)
		{
			reader.ReadInt32();
			int size = reader.ReadInt32();
			System.IO.Stream baseStream = reader.BaseStream;
			// The size is checked before ReadBytes so that a negative value or a size past the end
			// of a seekable stream fails.
			if (size < 0 || (baseStream.CanSeek && size > baseStream.Length - baseStream.Position))
			{
				throw new System.IO.EndOfStreamException();
			}
			reader.ReadBytes(size);
			marker = reader.ReadInt32();
		}
		// Eight more bytes follow the zero marker and are skipped.
		reader.ReadBytes(8);
	}

	private static void ReadSignatures(System.IO.BinaryReader reader, WelriTec.Fields.Shape.DigitalSignatures signatures, byte[] contentHash)
	{
		int marker = reader.ReadInt32();
		// Any non-zero Int32 means one encoded signature follows.
		while (marker != 0)
		{
			WelriTec.Fields.Shape.DigitalSignature signature = SignatureDecoder.Decode(reader, contentHash);
			signatures.AddSignature(signature);
			marker = reader.ReadInt32();
		}
	}
}
