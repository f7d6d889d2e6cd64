// Written from its implementers: the interface of the drawing-option tables (OptionTable in
// MsoRecordCollection.cs, built; MsoOptRecord and SortedRecordList/.2, out), held by no folder. Its only callers, the static
// XlsShape.WriteOption(IOptionContainer, ...) helpers (container.AddOption), call only each other and are under #if, and
// OptionTable has no AddOption of its own (it adds by InsertSorted/SetEntry), so nothing built calls a member through it.
internal interface IOptionContainer
{
}
