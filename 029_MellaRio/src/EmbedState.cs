/// <summary>
/// Values run 0 to 10 without gaps. default(EmbedState) is State0.
/// </summary>
internal enum EmbedState
{
    State0 = 0,
    State1 = 1,
    State2 = 2,
    State3 = 3,
    State4 = 4,
    State5 = 5,
    State6 = 6,
    State7 = 7,
    State8 = 8,
    State9 = 9,
    State10 = 10,
    // the embedded-object kinds found by their streams: RecordParser4.ReadDocument tests the streams in the order of its twin
    // SpreadsheetUtilities.ResolvePropertyKind, which returns 0, 2, 1, 4 and, for the storage, 5
    Native = State0,
    Workbook = State1,
    Contents = State2,
    Package = State4,
    Storage = State5,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Document = 11,
    Drawing = 12,
    LinkedDocument = 13,
    LinkedPresentation = 14,
    LinkedWorkbook = 15,
    None = 16,
    Presentation = 17,
    Spreadsheet = 18,
    Unknown = 19,
    Worksheet = 20
}
