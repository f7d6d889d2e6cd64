using System.Collections.Generic;

/// <summary>
/// The element-name tables the package readers build on first use and keep (element or value name -> the
/// index their switch statements take), the twin of KeywordTables under the name the docx readers give it.
/// </summary>
internal static class ElementIndexTable
{
	internal static Dictionary<string, int> CalendarTypeIndex;
	internal static Dictionary<string, int> ConditionalCodeIndex;
	internal static Dictionary<string, int> FontElements;
	internal static Dictionary<string, int> HorizontalOriginIndex;
	internal static Dictionary<string, int> ListLevelElements;
	internal static Dictionary<string, int> ListPatternTypes;
	internal static Dictionary<string, int> RunContentIndices;
	internal static Dictionary<string, int> SectionElementIndex;
	internal static Dictionary<string, int> ShapeAttributeMap;
	internal static Dictionary<string, int> TableFormatIndex;
	internal static Dictionary<string, int> TextBoxWrapElements;
	internal static Dictionary<string, int> VerticalAlignmentIndex;
	internal static Dictionary<string, int> lyx;
	internal static Dictionary<string, int> maa;
	internal static Dictionary<string, int> mad;
	internal static Dictionary<string, int> mae;
	internal static Dictionary<string, int> mah;
	internal static Dictionary<string, int> mbu;
	internal static Dictionary<string, int> mbz;
	internal static Dictionary<string, int> mdq;
	internal static Dictionary<string, int> mdr;
	internal static Dictionary<string, int> BorderStyleNames;
	internal static Dictionary<string, int> EditingGroupIndex;
	internal static Dictionary<string, int> RowPropertyMap;
	internal static Dictionary<string, int> ជ;
	internal static Dictionary<string, int> ភ;
	internal static Dictionary<string, int> ម;
	internal static Dictionary<string, int> យ;
	internal static Dictionary<string, int> ហ;
	internal static Dictionary<string, int> ឧ;
}
