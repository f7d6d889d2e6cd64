// The string lookups DateConversion.IsErrorText and ValueConverter2's colour-name switch build once on first use.
using System.Collections.Generic;

internal static class ColorIndexTable
{
	internal static Dictionary<string, int> ErrorTextMap;

	internal static Dictionary<string, int> NameIndex;

	// The built-in style names ColorIndexRecord.SetStringValue (the STYLE record of SheetSerializer) looks up.
	internal static Dictionary<string, int> azod;
}
