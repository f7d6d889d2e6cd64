// NameCollection (the SUPBOOK list of Hyperlink3 linked books): the add member under the names the BIFF readers/writers call.
internal partial class NameCollection
{
    // Appends a linked book and returns its index (SheetRecordParser*, CellValueHelpers, MellaRio.Bin).
    internal int ahgc(Hyperlink3 entry) { return AddEntry(entry); }
    internal int Register(Hyperlink3 entry) { return AddEntry(entry); }
    internal int Add(Hyperlink3 entry) { return AddEntry(entry); }

    // The linked book at an index (RecordEncoder.BuildOperandTypes, ReferenceCodec).
    internal Hyperlink3 GetLink(int index) { return this[index]; }
}
