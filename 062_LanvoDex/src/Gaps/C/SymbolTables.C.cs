// Operator lookup table of the page content renderer's string switch (ContentRenderer.ExecuteOperator), filled on first use there.
using System.Collections.Generic;

internal partial class SymbolTables
{
    internal static Dictionary<string, int> ContentRendererOperators;
}
