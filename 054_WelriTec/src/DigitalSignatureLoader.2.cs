/*
 * Loads digital signatures from a document part into a DigitalSignatures collection, from two
 * sources in a fixed order. It first reads a sub-collection of the part's storage and hands each
 * stream in it to sprἧ.ᜁ. It then reads a single binary stream. That stream holds a count, a
 * header that is skipped only when the count is positive, and one discarded int. After those comes
 * a list of records ended by a zero marker, decoded with a key taken from SignatureKeyReader. Both
 * sources add to the same collection, and each one is skipped silently when it is absent.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using WelriTec;
using WelriTec.Fields.Shape;

internal class DigitalSignatureLoader
{
    /// <summary>
    /// Private, so the class is only used through its static methods.
    /// </summary>
    private DigitalSignatureLoader()
    {
    }

    /// <summary>
    /// Signatures from the storage are added before those from the stream, so collection order
    /// follows this call order.
    /// </summary>
    internal static void Load(DocumentPart part, DigitalSignatures signatures)
    {
        LoadSignatureStorage(part, signatures);
        LoadSignatureStream(part, signatures);
    }

    private static void LoadSignatureStorage(DocumentPart part, DigitalSignatures signatures)
    {
        StreamContainer container = part.ᜃ().GetSubCollection(BookmarkStart.b("", 1));
        // A null container means there is no signature storage, and nothing is added from it.
        if (container == null)
        {
            return;
        }

        IEnumerator enumerator = container.GetKeyList().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                string key = (string)enumerator.Current;
                // Each key's stream is passed with a new sprẋ built from the part and the shared
                // signatures collection.
                sprἧ.ᜁ(container.GetStream(key), new sprẋ(part), signatures);
            }
        }
        finally
        {
            // This mirrors what foreach does: the enumerator is disposed only when it implements
            // IDisposable, even if a stream read throws.
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    private static void LoadSignatureStream(DocumentPart part, DigitalSignatures signatures)
    {
        Stream stream = part.ᜃ().GetStream(BookmarkStart.b("", 2));
        if (stream == null)
        {
            return;
        }

        // Encoding.Unicode affects only character reads, and every Int32 here is read
        // little-endian either way.
        BinaryReader reader = new BinaryReader(stream, Encoding.Unicode);
        int count = reader.ReadInt32();
        SkipHeader(reader, count);
        // One 4-byte value between the header and the records is read and ignored.
        reader.ReadInt32();
        SignatureKeyReader keyReader = new SignatureKeyReader(part.ᜃ());
        ReadSignatures(reader, signatures, keyReader.ᜀ());
    }

    /// <summary>
    /// With count zero or negative, nothing is consumed. Otherwise it reads two ints, then entries
    /// of the form nonzero marker, int, length and length bytes, then a zero marker and 8 trailing
    /// bytes. For example, one entry of length 10 consumes 8 + 4 + 4 + 4 + 10 + 4 + 8 = 42 bytes.
    /// </summary>
    private static void SkipHeader(BinaryReader reader, int count)
    {
        if (count <= 0)
        {
            return;
        }

        reader.ReadInt32();
        reader.ReadInt32();
        int marker = reader.ReadInt32();
        while (marker != 0)
        {
            reader.ReadInt32();
            int length = reader.ReadInt32();
            SkipBytes(reader, length);
            marker = reader.ReadInt32();
        }

        // ReadBytes returns fewer than 8 bytes at the end of the stream and does not throw.
        reader.ReadBytes(8);
    }

    /// <summary>
    /// Reads in chunks of at most 4096 bytes, so 10000 bytes are taken as 4096, 4096 and then 1808.
    /// A negative length, or running out of stream before the count is used up, throws.
    /// </summary>
    private static void SkipBytes(BinaryReader reader, int count)
    {
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException("count");
        }

        while (count > 0)
        {
            byte[] chunk = reader.ReadBytes(Math.Min(count, 4096));
            if (chunk.Length == 0)
            {
                throw new EndOfStreamException();
            }

            count -= chunk.Length;
        }
    }

    private static void ReadSignatures(BinaryReader reader, DigitalSignatures signatures, byte[] key)
    {
        // Each nonzero marker comes before one record, and a zero marker ends the list. If the
        // stream ends first, ReadInt32 throws EndOfStreamException.
        int marker = reader.ReadInt32();
        while (marker != 0)
        {
            DigitalSignature signature = DigitalSignatureReader.ᜀ(reader, key);
            signatures.ᜀ(signature);
            marker = reader.ReadInt32();
        }
    }
}
