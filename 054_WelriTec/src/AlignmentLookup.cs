// The string-switch caches (name -> case index, each filled by its caller on first use) of KeyCodeMap, TextFormatHelpers, EmptyMarker.TextOrientation, EnumTextConverter.2 and MeasurementParser, which name their holder AlignmentLookup: the holder is LookupTables.
global using AlignmentLookup = LookupTables;

internal partial class LookupTables
{
	internal static System.Collections.Generic.Dictionary<string, int> ChapterPageSeparatorIndex;
	internal static System.Collections.Generic.Dictionary<string, int> FootnotePositionIndex;
	internal static System.Collections.Generic.Dictionary<string, int> PageBordersApplyTypeIndex;
	internal static System.Collections.Generic.Dictionary<string, int> SectionBreakTypeIndex;
	internal static System.Collections.Generic.Dictionary<string, int> UnitTable;
	internal static System.Collections.Generic.Dictionary<string, int> wbq;
	internal static System.Collections.Generic.Dictionary<string, int> wbw;
	internal static System.Collections.Generic.Dictionary<string, int> wei;
}
