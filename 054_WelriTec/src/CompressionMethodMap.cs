/*
 * Maps compression method enum values to their names and back. The static constructor builds two
 * Hashtables once, from a single array of alternating name and value entries, before any static
 * member is used. The two lookup methods read those tables through DictionaryHelper, passing BZIP2
 * or an empty string as an extra argument. No setup call is needed, and the public instance
 * constructor adds nothing to the static tables.
 */
using System.Windows.Forms;
using System.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Collections;
using WelriTec.Documents.Converters.BinaryDoc.fib;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;
using WelriTec.Documents.Converters.BinaryDoc.idk;
using WelriTec.Documents.Converters.BinaryDoc.itm;
using WelriTec.Documents.Converters.BinaryDoc.fsp;
using WelriTec.Documents.Converters.BinaryDoc.ole;
using WelriTec.Documents.Converters.BinaryDoc.dop;
using WelriTec.Documents.Converters.BinaryDoc.plf;
using WelriTec.Documents.Converters.BinaryDoc.msd;
using WelriTec.Documents.Converters.BinaryDoc.ord;
using Spire.Compression.Zip;

internal class CompressionMethodMap
{
    public CompressionMethodMap()
    {
    }

    static CompressionMethodMap()
    {
        CompressionMethodMap.nameToMethod = new Hashtable();
        CompressionMethodMap.methodToName = new Hashtable();
        // Names come from ToString, so each key is the enum member's own identifier. Entries must
        // stay in name-then-value order, because dropping one half of a pair would shift every
        // later pair.
        object[] pairs = new object[]
        {
            CompressionMethod.BZIP2.ToString(), CompressionMethod.BZIP2,
            CompressionMethod.Defalte64.ToString(), CompressionMethod.Defalte64,
            CompressionMethod.Deflated.ToString(), CompressionMethod.Deflated,
            CompressionMethod.IBMTerse.ToString(), CompressionMethod.IBMTerse,
            CompressionMethod.Imploded.ToString(), CompressionMethod.Imploded,
            CompressionMethod.LZ77.ToString(), CompressionMethod.LZ77,
            CompressionMethod.LZMA.ToString(), CompressionMethod.LZMA,
            CompressionMethod.PPMd.ToString(), CompressionMethod.PPMd,
            CompressionMethod.PRWARE.ToString(), CompressionMethod.PRWARE,
            CompressionMethod.ReducedFactor1.ToString(), CompressionMethod.ReducedFactor1,
            CompressionMethod.ReducedFactor2.ToString(), CompressionMethod.ReducedFactor2,
            CompressionMethod.ReducedFactor3.ToString(), CompressionMethod.ReducedFactor3,
            CompressionMethod.ReducedFactor4.ToString(), CompressionMethod.ReducedFactor4,
            CompressionMethod.Shrunk.ToString(), CompressionMethod.Shrunk,
            CompressionMethod.Stored.ToString(), CompressionMethod.Stored,
            CompressionMethod.Tokenizing.ToString(), CompressionMethod.Tokenizing
        };
        // The helper receives the pairs and both tables. Going by how the lookups below use them,
        // nameToMethod is keyed by name and methodToName by value.
        DictionaryHelper.ᜁ(pairs, CompressionMethodMap.nameToMethod, CompressionMethodMap.methodToName);
    }

    /// <summary>
    /// Keys sit in a Hashtable with default equality, so name matching is case-sensitive.
    /// </summary>
    internal static CompressionMethod MethodFromName(string name)
    {
        return (CompressionMethod)DictionaryHelper.ᜀ(CompressionMethodMap.nameToMethod, name, CompressionMethod.BZIP2);
    }

    internal static string NameFromMethod(CompressionMethod method)
    {
        return (string)DictionaryHelper.ᜀ(CompressionMethodMap.methodToName, method, string.Empty);
    }

    private static readonly Hashtable nameToMethod;

    private static readonly Hashtable methodToName;
}
