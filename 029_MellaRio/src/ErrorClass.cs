// Written from its callers for FormulaParser2.2 (State) and FormulaReferenceHelper.ErrorClassToText: the
// category of a number format as the OpenDocument number-style writer sorts it. Numbers from the twin parser FormulaParser2.cs
// (out), whose State takes the same cases under names: 0 currency ('$'), 1 number ('#', '0', '.', '?'), 2 date ('d', 'm', 'y'),
// 3 time ('h', 'm' by ':', 's'), 5 text ('@'), 6 percent ('%'), 7 none yet (the start value, not written by ErrorClassToText);
// 4 is set by no parser case. Declaration order as ErrorClassToText lists them (Kind0..Kind6).
internal enum ErrorClass
{
    Kind0,
    Kind1,
    Kind2,
    Kind3,
    Kind4,
    Kind5,
    Kind6,
    Kind7,
    // the callers' numbered names alias the placeholders of the same number
    const_0 = Kind0,
    const_1 = Kind1,
    const_2 = Kind2,
    const_3 = Kind3,
    const_4 = Kind4,
    const_5 = Kind5,
    const_6 = Kind6,
    const_7 = Kind7,
    // names of the twin parser FormulaParser2.cs, set at the same cases as FormulaParser2.2's const_N; WorksheetXmlWriter.2
    // (out) reads them under these names
    Number = Kind1,
    Date = Kind2,
    Time = Kind3,
    Percent = Kind6,
    // the placeholder row's value (SheetExporter.AddPlaceholderRow = SheetXmlWriter10.AddNumberedEntry AddNumberedEntry = SheetXmlWriter9.3.2
    // AddFallbackItem): 4, the one value no parser case sets while ErrorClassToText writes it
    Normal = Kind4,
    // names nothing fixes (SheetXmlWriter5/WorksheetXmlWriter.2 General, SheetExporter.ResolveCellTypes): fresh values
    General = 8,
    Grouped = 9,
    Shared = 10,
    Override = 11,
    Unset = 12
}
