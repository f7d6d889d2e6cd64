using System.Collections.Generic;

/// <summary>
/// The attribute- and element-name tables the package readers build on first use and keep (name -> the index
/// their switch statements take), the twin of KeywordTables under the name the docx readers give it.
/// </summary>
internal static class AttributeLookup
{
	internal static Dictionary<string, int> AlignmentValues;
	internal static Dictionary<string, int> EditingGroupIndex;
	internal static Dictionary<string, int> FontAttributeMap;
	internal static Dictionary<string, int> FrameAlignments;
	internal static Dictionary<string, int> ParagraphContentIndex;
	internal static Dictionary<string, int> SectionElements;
	internal static Dictionary<string, int> SettingsElements;
	internal static Dictionary<string, int> StyleElementMap;
	internal static Dictionary<string, int> TextDirectionMap;
	internal static Dictionary<string, int> UnderlineStyleMap;
	internal static Dictionary<string, int> ValueTypes;
	internal static Dictionary<string, int> hashShapesTypes;
	internal static Dictionary<string, int> lzs;
	internal static Dictionary<string, int> lzy;
	internal static Dictionary<string, int> mac;
}
