// The tile the page-tree visitor is exporting (LayoutElement2.Accept tests a group's clip region against it), written from that caller.
internal partial class ExportState
{
    public RectangleCell CurrentCell;
}
