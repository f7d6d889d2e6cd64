// Written from its callers: the pending-whitespace state of the plain-text writers, carried by ref between text runs:
// TextNodeReader.WriteStateTo / TextFormatWriter (SyncMode) and their twins PieceTable.WriteToWithMode / PrettyPrinter
// (PrintState, alias in RenamedTypes.Outlook.cs). A space run sets Space unless a line break is pending, a line-break run or a
// block tag sets LineBreak (TextFormatWriter's Block = PrettyPrinter's NewLinePending at the same tags, "the break itself
// is written with the next text"); the next text writes " " or CRLF and returns to None. None (0) is the start state.
internal enum SyncMode
{
    None = 0,
    Space = 1,
    LineBreak = 2,
    Block = LineBreak,
    PendingSpace = Space,
    PendingLineBreak = LineBreak,
}
