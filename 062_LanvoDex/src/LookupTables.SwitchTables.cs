// The string-switch tables the decompiled copies cache as static fields of LookupTables (each caller fills its table on
// first use: `if (LookupTables.X == null) LookupTables.X = new Dictionary<string, int>(n) {...}`, then TryGetValue):
// the fields those callers name, on the compiled LookupTables class (015 LookupTables.2.cs, made partial).
using System.Collections.Generic;

internal partial class LookupTables
{
    internal static Dictionary<string, int> AlignmentIndexTable;
    internal static Dictionary<string, int> PathCommandIndices;
    internal static Dictionary<string, int> StringCodeTable03;
    internal static Dictionary<string, int> StringCodeTable04;
    internal static Dictionary<string, int> StringCodeTable05;
    internal static Dictionary<string, int> StringCodeTable07;
    internal static Dictionary<string, int> StringCodeTable19;
    internal static Dictionary<string, int> StringCodeTable20;
    internal static Dictionary<string, int> StringCodeTable21;
    internal static Dictionary<string, int> StringCodeTable22;
    internal static Dictionary<string, int> StringCodeTable27;
    internal static Dictionary<string, int> StringCodeTable30;
    internal static Dictionary<string, int> StringCodeTable33;
    internal static Dictionary<string, int> StringCodeTable34;
    internal static Dictionary<string, int> StringCodeTable35;
    internal static Dictionary<string, int> StringCodeTable40;
    internal static Dictionary<string, int> StringCodeTable63;
    internal static Dictionary<string, int> StringCodeTable68;
    internal static Dictionary<string, int> StringCodeTable69;
    internal static Dictionary<string, int> StringCodeTable70;
    internal static Dictionary<string, int> StringCodeTable72;
    internal static Dictionary<string, int> StringCodeTable73;
    internal static Dictionary<string, int> StringCodeTable74;
    internal static Dictionary<string, int> StringCodeTable75;
    internal static Dictionary<string, int> StringCodeTable76;
    internal static Dictionary<string, int> StringCodeTable77;
    internal static Dictionary<string, int> StringCodeTable78;
    internal static Dictionary<string, int> StringCodeTable79;
    internal static Dictionary<string, int> StringCodeTable80;
    internal static Dictionary<string, int> StringCodeTable81;
    internal static Dictionary<string, int> StringCodeTable82;
    internal static Dictionary<string, int> StringCodeTable89;
    internal static Dictionary<string, int> StringCodeTable90;
    internal static Dictionary<string, int> StringCodeTable91;
    internal static Dictionary<string, int> StringCodeTable93;
    internal static Dictionary<string, int> StringCodeTable94;
    internal static Dictionary<string, int> StringIndexTableAurq;
    internal static Dictionary<string, int> StringIndexTableAvtn;
    internal static Dictionary<string, int> aurp;
    internal static Dictionary<string, int> aurv;
    internal static Dictionary<string, int> aurw;
}
