/*
 * Fills a signature collection from a compound file in two passes: first from a named storage,
 * whose child streams are each passed with a PackageVisitor to SignatureWriter.mto, then from a
 * named stream that is parsed with a BinaryReader. Both names come from BookmarkStart.b with
 * different keys. Either source may be absent, and the pass for a missing source adds nothing.
 */
using System.IO;
using System.Text;
using WelriTec;

internal class DigitalSignatureSerializer
{
	private DigitalSignatureSerializer()
	{
	}

	internal static void ReadSignatures(CompoundFile2 file, WelriTec.Fields.Shape.DigitalSignatures signatures)
	{
		ReadSignatureStorage(file, signatures);
		ReadSignatureStream(file, signatures);
	}

	private static void ReadSignatureStorage(CompoundFile2 file, WelriTec.Fields.Shape.DigitalSignatures signatures)
	{
		int key = 8;
		IPackageItem storage = file.Root().aewq(BookmarkStart.b("", key));
		if (storage != null)
		{
			foreach (string current in storage.GetKeyList())
			{
				SignatureWriter.mto(storage.aewr(current), new PackageVisitor(file), signatures);
			}
		}
	}

	private static void ReadSignatureStream(CompoundFile2 file, WelriTec.Fields.Shape.DigitalSignatures signatures)
	{
		int key = 14;
		Stream stream = file.Root().aewr(BookmarkStart.b("", key));
		if (stream == null)
		{
			return;
		}

		BinaryReader binaryReader = new BinaryReader(stream, Encoding.Unicode);
		// The leading count only decides whether a header block is present, and any value above
		// zero makes SkipHeader consume it.
		int count = binaryReader.ReadInt32();
		DigitalSignatureSerializer.SkipHeader(binaryReader, count);
		// A four-byte value between the header and the signature list is read and discarded.
		binaryReader.ReadInt32();
		SignatureContext context = new SignatureContext(file.Root());
		DigitalSignatureSerializer.ReadSignatureList(binaryReader, signatures, context.obt());
	}

	private static void SkipHeader(BinaryReader reader, int count)
	{
		if (count <= 0)
		{
			return;
		}
		reader.ReadInt32();
		reader.ReadInt32();
		// Header entries run until a zero tag, and each entry holds another Int32 and a
		// length-prefixed byte run; eight trailing bytes then close the header. For example, an
		// entry with tag 5 and length 3 consumes 4+4+4+3 = 15 bytes.
		while (reader.ReadInt32() != 0)
		{
			reader.ReadInt32();
			int length = reader.ReadInt32();
			reader.ReadBytes(length);
		}
		reader.ReadBytes(8);
	}

	private static void ReadSignatureList(BinaryReader reader, WelriTec.Fields.Shape.DigitalSignatures signatures, byte[] key)
	{
		// Each signature is preceded by a nonzero Int32 marker, and a zero marker ends the list,
		// so an empty list is a single zero.
		int marker = reader.ReadInt32();
		while (marker != 0)
		{
			WelriTec.Fields.Shape.DigitalSignature item = SignatureReader.hwh(reader, key);
			signatures.Add(item);
			marker = reader.ReadInt32();
		}
	}
}
