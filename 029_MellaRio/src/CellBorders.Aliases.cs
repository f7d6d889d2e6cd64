// Written from its callers (for the format copier RecordCopier, the table style border BorderStyle6.2 and
// the DXF record readers and writer RecordParser4.DecodeRecord, WorkbookRecordParser, RecordWriter5): other names of CellBorders'
// members. yry()/arvm() are the inside horizontal border (slot 6, Outline: the DXF reader puts the file's property 12 there,
// BorderEdge 63) and ysa()/arvo() the inside vertical one (slot 7, Diagonal: property 11, BorderEdge 64), each null until
// set: RecordCopier applies the first to the top and bottom edges and the second to left and right, as its twin
// StyleMerger does with arvm()/arvo(); arvn(border)/arvp(border) set them (BorderStyle6.2 sets then reads them back).
// arvs() is EdgeState, the two diagonals' bits (1 down, 2 up) BorderStyle6.2 turns into its outline/inner flags.
// HasNewBorders, IsApplied and HasChanges are the DXF's fNewBorder bit (option 4 of the border block), the bool CellBorders
// keeps (locked): the readers set it when the bit is on, the writer sets the bit when it is.
internal partial class CellBorders
{
    internal BorderFormat yry() => Outline;

    internal BorderFormat arvm() => Outline;

    internal void arvn(BorderFormat value) => Outline = value;

    internal BorderFormat ysa() => Diagonal;

    internal BorderFormat arvo() => Diagonal;

    internal void arvp(BorderFormat value) => Diagonal = value;

    internal byte arvs() => EdgeState;

    internal bool HasNewBorders
    {
        get { return locked; }
        set { locked = value; }
    }

    internal bool IsApplied
    {
        get { return locked; }
        set { locked = value; }
    }

    internal bool HasChanges
    {
        get { return locked; }
        set { locked = value; }
    }
}
