/// <summary>
/// A Page-kind style record that creates its SheetRow shadow on construction and copies another
/// page through CopyFrom.
/// </summary>
internal class PageNode : CellStyle9 {
    internal PageNode(SheetContext2 context) : base(context, RecordKind.Page, context) {
        Shadow = new SheetRow(this);
    }
    internal void Attach(PageNode source, CopyOptions options) {
        CopyFrom(source, options);
    }
}
