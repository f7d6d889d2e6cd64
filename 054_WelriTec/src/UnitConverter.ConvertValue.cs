// Written from its callers (PropertyFormatter FormatStyleReference, FormatHashtableIds); it stands here as
// UnitConverter2.cs is out: ConvertValue, an MS-ODRAW EMU length (line width, text insets 129-132) in whole points, as
// the twins do (ValueFormatter UnitConverter.ToPointsInt, DocumentValueCodec UnitConverter.EmuToPoints) before FormatIntValue appends
// the point unit.
internal partial class UnitConverter
{
	internal static int ConvertValue(int emus) { return MathHelper.RoundToInt(EmuToPoints(emus)); }
}
