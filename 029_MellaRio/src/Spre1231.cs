/// <summary>
/// No member is 0, so default(ContentKind) and uninitialized fields hold an unnamed value.
/// </summary>
internal enum ContentKind
{
	Step1=0x1,
	Step2=0x2,
	Step3=0x3,
	Step4=0x4,
	Step5=0x5,
	Step6=0x6,
	Step7=0x7,
	Step8=0x8,
	Step9=0x9,
	Step10=0xa,
	// the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
	Attributes = 11,
	Document = 12,
	Drawing = 13,
	ExtensionList = 14,
	LegacyDrawing = 15,
	Markup = 16,
	None = 17,
	Package = 18,
	Picture = 19,
	Portable = 20,
	Prefix = 21,
	RefreshError = 22,
	RootAttributes = 23,
	Text = 24,
	// the styles part's extLst: WorksheetXmlWriter2.WriteTrailingContent writes back (last child of the root) what its twin reader WorksheetReader3.ReadExtensions keeps
	TrailingXml = ExtensionList,
	Xml = 26,
	// a SortedRecordList2 detail's format entry (RecordReader2 sets, SheetPartWriter reads): no number of it reaches a file; a fresh value
	Format = 27
}

/// <summary>
/// No member is 0, so default(ValueRange) has no name either.
/// </summary>
internal enum ValueRange
{
	Value1=0x1,
	Value2=0x2,
	Value3=0x3,
	// the callers' names (axis base units): AxisScaleSolver.CalculatePageLayout tests by number what its twin ArrayConstantReader.LayoutText names (1 Day, 2 Month, 3 Year);
	// ArrayConstantReader.BuildGroups/AxisScaleSolver.CanEvaluateCell/DrawingUtils name the same units in the plural, RenderHelpers (twin of DrawingUtils) Date/Time
	Day = Value1,
	Days = Value1,
	Month = Value2,
	Months = Value2,
	Date = Value2,
	Year = Value3,
	Years = Value3,
	Time = Value3,
	// the layouts' initial unit: no number of it reaches a file; a fresh value
	Auto = 4
}
