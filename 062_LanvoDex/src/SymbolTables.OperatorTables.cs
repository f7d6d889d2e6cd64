using System.Collections.Generic;

/// <summary>
/// Operator lookup tables of the string switches, filled on first use by the code that switches on them.
/// Each switch keeps its own table: the content-stream operators of the page renderer (GraphicsRenderer
/// ShowText: ContentOperatorCodes; its image extraction ExtractImagesCore: OperatorIndices) and the Type 1/CFF
/// char-string operators (ConcreteRenderer: OperatorCodes) map different names to different codes.
/// </summary>
internal partial class SymbolTables
{
    internal static Dictionary<string, int> OperatorCodes;
    internal static Dictionary<string, int> OperatorIndices;
    internal static Dictionary<string, int> ContentOperatorCodes;
}
