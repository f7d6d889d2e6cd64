using System.IO;
using System.Text;

/// <summary>
/// Loads digital signatures from a compound file in two passes that feed the same collection, a
/// named folder first and a named stream second. When the folder or the stream is absent, that pass
/// is skipped.
/// </summary>
internal class SignatureStorageReader
{
	private SignatureStorageReader()
	{
	}

	internal static void ReadDigitalSignatures(CompoundFileReader fileReader, WelriTec.Fields.Shape.DigitalSignatures signatures)
	{
		ReadSignatureFolder(fileReader, signatures);
		ReadSignatureStream(fileReader, signatures);
	}

	private static void ReadSignatureFolder(CompoundFileReader fileReader, WelriTec.Fields.Shape.DigitalSignatures signatures)
	{
		EmbeddedStorage folder = fileReader.ᜃ().GetFolder(WelriTec.BookmarkStart.b("", 16));
		if (folder == null)
		{
			return;
		}
		foreach (string item in folder.GetKeyList())
		{
			// Each stream in the folder gets its own new sprẏ built from the file reader.
			sprἪ.ProcessSignatures(folder.GetStream(item), new sprẏ(fileReader), signatures);
		}
	}

	private static void ReadSignatureStream(CompoundFileReader fileReader, WelriTec.Fields.Shape.DigitalSignatures signatures)
	{
		Stream stream = fileReader.ᜃ().GetStream(WelriTec.BookmarkStart.b("", 17));
		if (stream == null)
		{
			return;
		}
		// Unicode (UTF-16) governs any character reads made through this reader, including those
		// inside DigitalSignatureReader.
		BinaryReader binaryReader = new BinaryReader(stream, Encoding.Unicode);
		// This count is only tested for being positive, which decides whether a header is present.
		int num = binaryReader.ReadInt32();
		SkipHeader(binaryReader, num);
		// A 32-bit value sits between the header and the signature list and is discarded.
		binaryReader.ReadInt32();
		SignatureContext context = new SignatureContext(fileReader.ᜃ());
		ReadSignatures(binaryReader, signatures, context.ᜀ());
	}

	/// <summary>
	/// Skips two Int32 values, then records made of a nonzero tag, an Int32, and a length-prefixed
	/// byte run until a zero tag, then 8 final bytes.
	/// </summary>
	private static void SkipHeader(BinaryReader reader, int count)
	{
		if (count <= 0)
		{
			return;
		}
		reader.ReadInt32();
		reader.ReadInt32();
		while (reader.ReadInt32() != 0)
		{
			reader.ReadInt32();
			int length = reader.ReadInt32();
			reader.ReadBytes(length);
		}
		reader.ReadBytes(8);
	}

	private static void ReadSignatures(BinaryReader reader, WelriTec.Fields.Shape.DigitalSignatures signatures, byte[] data)
	{
		// Each nonzero Int32 marker precedes one signature and a zero marker ends the list; if the
		// stream runs out first, ReadInt32 throws EndOfStreamException.
		int marker = reader.ReadInt32();
		while (marker != 0)
		{
			WelriTec.Fields.Shape.DigitalSignature digitalSignature = DigitalSignatureReader.ReadDigitalSignature(reader, data);
			signatures.ᜀ(digitalSignature);
			marker = reader.ReadInt32();
		}
	}
}
