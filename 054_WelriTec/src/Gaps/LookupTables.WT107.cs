// Written from its callers (Measure.cs, class PositionValue: GetPoints fills it on first use) for WT107: the unit-name switch cache of the VML length parser.
using System.Collections.Generic;

internal partial class LookupTables
{
	internal static Dictionary<string, int> ahyr;
}
