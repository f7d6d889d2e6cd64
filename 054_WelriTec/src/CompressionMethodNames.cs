/*
 * Translates between CompressionMethod values and their names through two static hashtables, both
 * set up once in the static constructor. ParseCompressionMethod reads nameToMethod, and
 * GetCompressionName reads methodToName. Each passes its table, the key and a third argument
 * (BZIP2 or an empty string) to DictionaryHelper.ᜀ, then casts what comes back.
 */
using Spire.Compression.Zip;
using WelriTec;
using System.Collections;

internal class CompressionMethodNames
{
    // Fields
    private static readonly Hashtable nameToMethod = new Hashtable();
    private static readonly Hashtable methodToName;

    // Methods
    static CompressionMethodNames()
    {
        // Sixteen pairs in alternating order, each name expression placed right before its
        // CompressionMethod value; every name expression here is the same BookmarkStart.b call
        // with the same arguments.
        object[] keysAndValues = new object[] { BookmarkStart.b(0x36b, false), Spire.Compression.Zip.CompressionMethod.BZIP2, BookmarkStart.b(0x36b, false), Spire.Compression.Zip.CompressionMethod.Defalte64, BookmarkStart.b(0x36b, false), Spire.Compression.Zip.CompressionMethod.Deflated, BookmarkStart.b(0x36b, false), Spire.Compression.Zip.CompressionMethod.IBMTerse, BookmarkStart.b(0x36b, false), Spire.Compression.Zip.CompressionMethod.Imploded, BookmarkStart.b(0x36b, false), Spire.Compression.Zip.CompressionMethod.LZ77, BookmarkStart.b(0x36b, false), Spire.Compression.Zip.CompressionMethod.LZMA, BookmarkStart.b(0x36b, false), Spire.Compression.Zip.CompressionMethod.PPMd, BookmarkStart.b(0x36b, false), Spire.Compression.Zip.CompressionMethod.PRWARE, BookmarkStart.b(0x36b, false), Spire.Compression.Zip.CompressionMethod.ReducedFactor1, BookmarkStart.b(0x36b, false), Spire.Compression.Zip.CompressionMethod.ReducedFactor2, BookmarkStart.b(0x36b, false), Spire.Compression.Zip.CompressionMethod.ReducedFactor3, BookmarkStart.b(0x36b, false), Spire.Compression.Zip.CompressionMethod.ReducedFactor4, BookmarkStart.b(0x36b, false), Spire.Compression.Zip.CompressionMethod.Shrunk, BookmarkStart.b(0x36b, false), Spire.Compression.Zip.CompressionMethod.Stored, BookmarkStart.b(0x36b, false), Spire.Compression.Zip.CompressionMethod.Tokenizing };
        // methodToName is created inside the argument list, so it is assigned and non-null by the
        // time the call receives it.
        DictionaryHelper.ᜁ(keysAndValues, nameToMethod, methodToName = new Hashtable());
    }

    internal static CompressionMethod ParseCompressionMethod(string name)
    {
        // Unboxing to CompressionMethod throws InvalidCastException if the returned object is not
        // that enum.
        return (CompressionMethod) DictionaryHelper.ᜀ(nameToMethod, name, Spire.Compression.Zip.CompressionMethod.BZIP2);
    }

    internal static string GetCompressionName(CompressionMethod method)
    {
        return (string) DictionaryHelper.ᜀ(methodToName, method, string.Empty);
    }
}
