// The string-switch tables the 024 text-extraction font code caches on SymbolTables (as KeywordTable), each filled by its own
// caller on first use and read with TryGetValue: the escape letters after a backslash (TextOperandParser.DecodeText) and the encoding
// names of a simple font's /Encoding (TextOperandParser.EncodingNames), the PDF named-action names (ByteTextParser.ResolveActionName),
// the formula function names of 015 CommandParser (apcy).
// Only the fields those callers name.
using System.Collections.Generic;

internal partial class SymbolTables
{
    internal static Dictionary<string, int> EscapeIndex;

    internal static Dictionary<string, int> ᢎ;

    internal static Dictionary<string, int> ᬆ;

    internal static Dictionary<string, int> apcy;
}
