// Written from its callers: the shared string-to-index tables that switch statements over strings fill on first use
// (each caller checks for null, builds its Dictionary<string, int> and stores it here).
using System.Collections.Generic;

internal static class FunctionTable
{
    internal static Dictionary<string, int> AlignmentStyleIndex;
    internal static Dictionary<string, int> ColorNames;
    internal static Dictionary<string, int> DisplayModeIndex;
    internal static Dictionary<string, int> ErrorNames;
    internal static Dictionary<string, int> ErrorStringIndex;
    // CellTokenMapper.ExpandTokenText called this one FunctionTable.FunctionTable; a member may not carry its class's name.
    internal static Dictionary<string, int> PositionTable;
    internal static Dictionary<string, int> NameTable2;
    internal static Dictionary<string, int> OperatorTable;
    internal static Dictionary<string, int> RecordIdentifiers;
    internal static Dictionary<string, int> ReferenceTable;
    internal static Dictionary<string, int> StyleKeywords;
    internal static Dictionary<string, int> TokenKind4Map;
    internal static Dictionary<string, int> TypedAttributeMap;
    internal static Dictionary<string, int> ValueKind2Map;
    internal static Dictionary<string, int> WorkbookElementMap;
    internal static Dictionary<string, int> aywy;
    internal static Dictionary<string, int> aywz;
    internal static Dictionary<string, int> ayxb;
    internal static Dictionary<string, int> azbp;
    internal static Dictionary<string, int> azbr;
    internal static Dictionary<string, int> azbs;
    internal static Dictionary<string, int> azbt;
    internal static Dictionary<string, int> azcb;
    internal static Dictionary<string, int> azei;
    internal static Dictionary<string, int> azew;
    internal static Dictionary<string, int> azff;
    internal static Dictionary<string, int> azid;
    internal static Dictionary<string, int> azie;
    internal static Dictionary<string, int> azja;
    internal static Dictionary<string, int> azjb;
    internal static Dictionary<string, int> azjy;
    internal static Dictionary<string, int> azlt;
    internal static Dictionary<string, int> azoz;
    internal static Dictionary<string, int> azpq;
    internal static Dictionary<string, int> azpr;
    internal static Dictionary<string, int> azps;
    internal static Dictionary<string, int> azpt;
    internal static Dictionary<string, int> azpu;
    internal static Dictionary<string, int> azpv;
    internal static Dictionary<string, int> azpy;
    internal static Dictionary<string, int> azpz;
    internal static Dictionary<string, int> azqc;
    internal static Dictionary<string, int> azqd;
    internal static Dictionary<string, int> azqi;
    internal static Dictionary<string, int> azqj;
    internal static Dictionary<string, int> azqk;
    internal static Dictionary<string, int> azqn;
    internal static Dictionary<string, int> azqo;
    internal static Dictionary<string, int> azqu;
    internal static Dictionary<string, int> azqv;
    internal static Dictionary<string, int> azqw;
    internal static Dictionary<string, int> azqx;
    internal static Dictionary<string, int> azqy;
    internal static Dictionary<string, int> azqz;
    internal static Dictionary<string, int> azra;
    internal static Dictionary<string, int> azrh;
    internal static Dictionary<string, int> azrr;
    internal static Dictionary<string, int> azrs;
    internal static Dictionary<string, int> azsr;
    internal static Dictionary<string, int> azvq;
    internal static Dictionary<string, int> azwi;
}
