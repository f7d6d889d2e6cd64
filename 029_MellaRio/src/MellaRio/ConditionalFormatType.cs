/*
 * Conditional format kinds start at 1, so the default value 0 matches no member; counting up from
 * CellValue 1 gives UniqueValues 18.
 */
namespace MellaRio
{
    public enum ConditionalFormatType
    {
		CellValue = 1,
		Formula,
		DataBar,
		IconSet,
		ColorScale,
		BeginsWith,
		ContainsText,
		EndsWith,
		NotContainsText, 
		Top10,
		AboveAverage,
		ContainsBlanks, 
		ContainsErrors,
		DuplicateValues,
		NotContainsBlanks, 
		NotContainsErrors,
		TimePeriod,
		UniqueValues
    }
}
