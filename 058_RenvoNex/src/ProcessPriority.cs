// Where a value of a .pst property or table context is kept (TableWriter.EncodeRecord,
// PstWriter): inline in the record, in the heap (a fixed-size value or variable-size data), or in
// a sub-node; PstWriter names the heap and sub-node cases HeapValue, HeapData and Subnode.
internal enum ProcessPriority
{
    Inline,
    FixedSize,
    Heap,
    SubNode,
    Unsupported,
    HeapValue = FixedSize,
    HeapData = Heap,
    Subnode = SubNode,
}
