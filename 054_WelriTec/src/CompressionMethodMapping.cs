/*
 * Keeps two static lookup tables between display names and CompressionMethod values, both filled
 * once from a single list of pairs, so MethodFromName and NameFromMethod need no further setup.
 */
using System.Collections;
using Spire.Compression.Zip;

internal class CompressionMethodMapping
{
    private readonly static Hashtable s_methodsByName;
    private readonly static Hashtable s_namesByMethod;

    static CompressionMethodMapping()
    {
        s_methodsByName = new Hashtable();
        s_namesByMethod = new Hashtable();
        // Entries alternate name then value, so the array length stays even and each name sits
        // just before its value; adding a method means adding both.
        object[] pairs = new object[]
        {
            "BZIP2", CompressionMethod.BZIP2,
            "Defalte64", CompressionMethod.Defalte64,
            "Deflated", CompressionMethod.Deflated,
            "IBMTerse", CompressionMethod.IBMTerse,
            "Imploded", CompressionMethod.Imploded,
            "LZ77", CompressionMethod.LZ77,
            "LZMA", CompressionMethod.LZMA,
            "PPMd", CompressionMethod.PPMd,
            "PRWARE", CompressionMethod.PRWARE,
            "ReducedFactor1", CompressionMethod.ReducedFactor1,
            "ReducedFactor2", CompressionMethod.ReducedFactor2,
            "ReducedFactor3", CompressionMethod.ReducedFactor3,
            "ReducedFactor4", CompressionMethod.ReducedFactor4,
            "Shrunk", CompressionMethod.Shrunk,
            "Stored", CompressionMethod.Stored,
            "Tokenizing", CompressionMethod.Tokenizing
        };
        LookupHelper.ᜁ(pairs, s_methodsByName, s_namesByMethod);
    }

    internal static CompressionMethod MethodFromName(string name)
    {
        // BZIP2 is passed as the third argument, and the returned object is unboxed, so it must be
        // a CompressionMethod.
        return (CompressionMethod)LookupHelper.ᜀ(s_methodsByName, name, CompressionMethod.BZIP2);
    }
    internal static string NameFromMethod(CompressionMethod method)
    {
        return (string)LookupHelper.ᜀ(s_namesByMethod, method, string.Empty);
    }
}
