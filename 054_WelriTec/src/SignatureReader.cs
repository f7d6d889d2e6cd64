/*
 * Loads digital signatures from a compound file into a DigitalSignatures collection, XML
 * signatures first and binary ones after. Each stream under the root "_xmlsignatures" storage goes
 * to XmlSignatureProcessor. The binary pass reads the root "\x0001Ole10Native" stream, skips a
 * header and then parses entries until a zero marker.
 */
using WelriTec.Fields.Shape;
using System.IO;
using System.Text;

internal class SignatureReader
{
    private SignatureReader()
    {
    }

    internal static void ReadSignatures(CompoundFile2 file, DigitalSignatures signatures)
    {
        ReadXmlSignatures(file, signatures);
        ReadBinarySignatures(file, signatures);
    }

    private static void ReadXmlSignatures(CompoundFile2 file, DigitalSignatures signatures)
    {
        CompoundStorage storage = file.GetRootStorage().GetStorage("_xmlsignatures");
        // A file without this storage adds no XML signatures.
        if (storage != null)
        {
            foreach (string str in storage.GetKeyList())
            {
                XmlSignatureProcessor.ProcessSignatures(storage.GetStream(str), new CompoundPartResolver(file), signatures);
            }
        }
    }

    private static void ReadBinarySignatures(CompoundFile2 file, DigitalSignatures signatures)
    {
        Stream storage = file.GetRootStorage().GetStream("\x0001Ole10Native");
        BinaryReader reader;
        if (storage != null)
        {
            reader = new BinaryReader(storage, Encoding.Unicode);
            // The leading length only decides whether SkipHeader walks a header; zero or negative
            // skips nothing.
            int length = reader.ReadInt32();
            SkipHeader(reader, length);
            reader.ReadInt32();
            // The bytes from LoadData are handed to every parsed entry.
            SignatureLoader loader = new SignatureLoader(file.GetRootStorage());
            ReadSignatureEntries(reader, signatures, loader.LoadData());
        }
    }

    private static void SkipHeader(BinaryReader reader, int length)
    {
        if (length <= 0)
        {
            return;
        }
        // Header layout: two ints, then records of an int, a size and that many bytes, repeated
        // until a zero marker, then 8 more bytes.
        reader.ReadInt32();
        reader.ReadInt32();
        int marker = reader.ReadInt32();
        while (marker != 0)
        {
            reader.ReadInt32();
            int size = reader.ReadInt32();
            reader.ReadBytes(size);
            marker = reader.ReadInt32();
        }
        reader.ReadBytes(8);
    }

    private static void ReadSignatureEntries(BinaryReader reader, DigitalSignatures signatures, byte[] data)
    {
        int marker = reader.ReadInt32();
        // Each nonzero marker precedes one signature; a zero first marker adds none.
        while (marker != 0)
        {
            signatures.AddSignature(DigitalSignatureParser.Parse(reader, data));
            marker = reader.ReadInt32();
        }
    }
}
