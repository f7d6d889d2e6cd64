/// <summary>
/// Implicit values 0 to 8, with Value0 as default.
/// </summary>
internal enum PhaseKind
{
	Value0,
	Value1,
	Value2,
	Value3,
	Value4,
	Value5,
	Value6,
	Value7,
	Value8,
	// The callers' names. The comparison operators of a conditional format or data
	// validation take the numbers of the code's own tables (FormulaCell3.LoadFromBytes / CodeConverter
	// ByteToPalette-PaletteToInt / ContentTypeCatalog / SegmentWriter.EncodeKind: file code 0 -> 6, 1 -> 0,
	// 2 -> 7, 3 -> 1, 4 -> 8, 5 -> 2, 6 -> 4, 7 -> 3, 8 -> 5, with 0 and 7 the two-value operators); the Drf_
	// names are the same nine in ObjectSerializer's validation writer (its codes match PacketCodec's case by case).
	Phase0 = Value0,
	Phase1 = Value1,
	Phase2 = Value2,
	Phase3 = Value3,
	Phase4 = Value4,
	Phase5 = Value5,
	Phase6 = Value6,
	Phase7 = Value7,
	Phase8 = Value8,
	Between = Value0,
	Equal = Value1,
	Greater = Value2,
	GreaterOrEqual = Value3,
	Less = Value4,
	LessOrEqual = Value5,
	None = Value6,
	NotBetween = Value7,
	NotEqual = Value8,
	GreaterThan = Greater,
	LessThan = Less,
	Drf_Micro = Between,
	Drf_Page = Equal,
	Drf_Column = Greater,
	Drf_ColumnByPage = GreaterOrEqual,
	Drf_FacingPages = Less,
	Drf_WrapAfter = LessOrEqual,
	Drf_FixedWidth = None,
	Drf_WidthByPage = NotBetween,
	Drf_FixedHeight = NotEqual,
	// No table of the code gives these a number and none reaches a file: fresh values.
	Static = 9,
	Calculated = 10,
	Inline = 11,
	Default = 12,
	Cached = 13,
	Final = 14,
	Custom = 15,
	CellValue = 16,
	Expression = 17
}
