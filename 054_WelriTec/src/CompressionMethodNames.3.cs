/*
 * Keeps two static Hashtables that relate name strings and CompressionMethod values. The static
 * constructor creates both and hands them to CollectionHelper.ᜁ before either lookup can run.
 * ParseMethod queries the name table and GetMethodName queries the method table, each through
 * CollectionHelper.ᜀ with its own third argument, so callers never touch the tables directly.
 */
#region Using
using System.Collections;
using Spire.Compression.Zip;
#endregion Using
internal class CompressionMethodNames
{
    /// <summary>
    /// Mapping of method names and the corresponding compression method.
    /// </summary>
    private static readonly Hashtable s_nameToMethod;
    /// <summary>
    /// Inverse mapping of the s_nameToMethod Hashtable
    /// </summary>
    private static readonly Hashtable s_methodToName;
    internal static CompressionMethod ParseMethod(string A_0)
    {
        // This is an unboxing cast, so it throws if CollectionHelper.ᜀ returns null or anything
        // other than a boxed CompressionMethod.
        return (CompressionMethod)CollectionHelper.ᜀ(s_nameToMethod, A_0, CompressionMethod.BZIP2);
    }
    internal static string GetMethodName(CompressionMethod A_0)
    {
        // A null result passes through the string cast unchanged, unlike the unboxing cast in
        // ParseMethod.
        return (string)CollectionHelper.ᜀ(s_methodToName, A_0, string.Empty);
    }
    static CompressionMethodNames()
    {
        #region - s_nameToMethod
        s_nameToMethod = new Hashtable();
        // Both tables must exist before the call below, since it receives them as arguments; the
        // array alternates a name with its CompressionMethod, giving sixteen pairs.
        s_methodToName = new Hashtable();
        CollectionHelper.ᜁ(
            new object[]
            {
                string.Empty, CompressionMethod.BZIP2,
                string.Empty, CompressionMethod.Defalte64,
                string.Empty, CompressionMethod.Deflated,
                string.Empty, CompressionMethod.IBMTerse,
                string.Empty, CompressionMethod.Imploded,
                string.Empty, CompressionMethod.LZ77,
                string.Empty, CompressionMethod.LZMA,
                string.Empty, CompressionMethod.PPMd,
                string.Empty, CompressionMethod.PRWARE,
                string.Empty, CompressionMethod.ReducedFactor1,
                string.Empty, CompressionMethod.ReducedFactor2,
                string.Empty, CompressionMethod.ReducedFactor3,
                string.Empty, CompressionMethod.ReducedFactor4,
                string.Empty, CompressionMethod.Shrunk,
                string.Empty, CompressionMethod.Stored,
                string.Empty, CompressionMethod.Tokenizing
            },
            s_nameToMethod, s_methodToName
            );
        #endregion s_nameToMethod
    }
}
