/*
 * Reads digital signatures from a document's compound storage into a DigitalSignatures collection
 * from two sources in turn. Every stream in a signature sub-storage is handed to
 * SignaturePartProcessor. After that, one binary stream is parsed: its leading entry block is
 * skipped, then signature records go to SignatureReader along with the document's content bytes.
 * Either source may be absent, and each loader simply returns when its storage or stream is
 * missing.
 */
using WelriTec;
using WelriTec.Fields.Shape;
using System.IO;
using System.Text;

internal class DocSignatureLoader
{
    private DocSignatureLoader()
    {
    }

    internal static void Save(DocumentContext2 context, DigitalSignatures signatures)
    {
        // The XML-form pass runs first, then the binary pass, so both add to the same collection.
        LoadXmlSignatures(context, signatures);
        LoadOldSignatures(context, signatures);
    }

    private static void LoadXmlSignatures(DocumentContext2 context, DigitalSignatures signatures)
    {
        const int rentryClsSignature = 18;
        CompoundStorage bookmarkStart = context.GetStorage().OpenStorage(BookmarkStart.DecodeString("", rentryClsSignature));
        if (bookmarkStart == null)
        {
            return;
        }
        foreach (string key in bookmarkStart.GetKeyList())
        {
            Stream stream = bookmarkStart.OpenStream(key);
            // A fresh resolver is built for each stream, so no resolver state carries over between
            // streams.
            IPartResolver signatureStore = new DocPartResolver(context);
            SignaturePartProcessor.Process(stream, signatureStore, signatures);
        }
    }

    private static void LoadOldSignatures(DocumentContext2 context, DigitalSignatures signatures)
    {
        const int rentryOldSignatures = 11;
        Stream stream = context.GetStorage().OpenStream(BookmarkStart.DecodeString("", rentryOldSignatures));
        if (stream == null)
        {
            return;
        }
        BinaryReader binaryReader = new BinaryReader(stream, Encoding.Unicode);
        // The binary stream holds, in order, an entry count, a skipped entry block, one ignored
        // int, and then the signature records.
        int count = binaryReader.ReadInt32();
        SkipEntries(binaryReader, count);
        binaryReader.ReadInt32();
        ReadSignatures(binaryReader, signatures, new DocumentPartReader(context.GetStorage()).GetContentBytes());
    }

    private static void SkipEntries(BinaryReader reader, int count)
    {
        // The count is only tested for being positive and is never used as a loop bound, so a
        // count of 3 still skips exactly one block.
        if (count <= 0)
        {
            return;
        }
        reader.ReadInt32();
        reader.ReadInt32();
        // Entries are terminated by a zero marker; each non-zero marker is followed by an int, a
        // byte length and that many bytes.
        for (int marker = reader.ReadInt32(); marker != 0; marker = reader.ReadInt32())
        {
            reader.ReadInt32();
            int length = reader.ReadInt32();
            reader.ReadBytes(length);
        }
        reader.ReadBytes(8);
    }

    private static void ReadSignatures(BinaryReader reader, DigitalSignatures signatures, byte[] contentBytes)
    {
        // Each non-zero marker introduces one signature, and a zero marker ends the list. A stream
        // that ends before the zero marker makes BinaryReader throw EndOfStreamException.
        for (int marker = reader.ReadInt32(); marker != 0; marker = reader.ReadInt32())
        {
            DigitalSignature signature = SignatureReader.Read(reader, contentBytes);
            signatures.AddSignature(signature);
        }
    }
}
