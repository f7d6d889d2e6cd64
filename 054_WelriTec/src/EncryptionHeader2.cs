/*
 * Reads an encryption header from a binary stream: a size, seven 32-bit fields (two of them
 * discarded) and then a Unicode provider name. Its length comes from the size.
 */
using System;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Formatting.Revision;

using System.IO;
using System.Security.Cryptography;

internal class EncryptionHeader2
{
    internal WelriTec.Documents.Converters.Encryption.HeaderFlags Flags;
    internal int ExtraSize;
    internal WelriTec.Documents.Converters.Encryption.AlgorithmType Algorithm;
    internal WelriTec.Documents.Converters.Encryption.AlgorithmIdHash HashAlgorithm;
    internal int KeySize;
    internal int ProviderType;
    internal string ProviderName;

    internal EncryptionHeader2(System.IO.BinaryReader reader)
    {
        int headerSize = reader.ReadInt32();
        Flags = (WelriTec.Documents.Converters.Encryption.HeaderFlags)reader.ReadInt32();
        ExtraSize = reader.ReadInt32();
        Algorithm = (WelriTec.Documents.Converters.Encryption.AlgorithmType)reader.ReadInt32();
        HashAlgorithm = (WelriTec.Documents.Converters.Encryption.AlgorithmIdHash)reader.ReadInt32();
        KeySize = reader.ReadInt32();
        ProviderType = reader.ReadInt32();
        // These two values are read only to advance past them.
        reader.ReadInt32();
        reader.ReadInt32();
        // The size counts the eight integers after it (32 bytes) plus the name. For example, a
        // size of 60 leaves a 28-byte name.
        int nameSize = headerSize - 32;
        // A negative name length is rejected. On seekable streams, a name longer than the bytes
        // left is rejected too.
        if (nameSize < 0 || (reader.BaseStream.CanSeek && nameSize > reader.BaseStream.Length - reader.BaseStream.Position))
        {
            throw new InvalidDataException();
        }
        ProviderName = TextEncodingHelper.ReadUnicodeString(reader, nameSize);
    }
}
