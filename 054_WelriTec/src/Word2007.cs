// Word2007: the WordprocessingML constant holder DocxReader.ParseScaledValue reads width values against; only the member a built file uses,
// the millimetre suffix of ECMA-376 ST_UniversalMeasure.
internal static class Word2007
{
	internal const string mm = "mm";
}
