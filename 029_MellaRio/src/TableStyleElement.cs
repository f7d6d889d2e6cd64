// Written from its callers: one element of a table style (the TableStyle's StyleCollection2; the
// .xls reader StyleRecordParser.ReadTableStyleElement fills it from TABLESTYLEELEMENT: element type, stripe size and the
// differential format index). StyleCollection2.2 named it CellStyle5, which is the chart fill's margins and colour holder
// (constructor over ChartFillFormat). The out ItemCursor (element of CellList2, the out table-style rendering) is the
// same element: type, stripe size (1 by default), format position (-1 for none); its CopyFrom maps the format into the
// target workbook's differential formats when the source belongs to another workbook.
internal class TableStyleElement
{
    private StyleCollection2 owner;

    private TableStyleElementType type;

    private int stripeSize = 1;

    // Index of the element's format in the workbook's differential formats (DifferentialFormats()); -1 for none.
    internal int nhq = -1;

    internal TableStyleElement(StyleCollection2 owner, TableStyleElementType type)
    {
        this.owner = owner;
        this.type = type;
    }

    private Workbook2 Workbook
    {
        get
        {
            return owner.Worksheet.Owner.Owner;
        }
    }

    internal TableStyleElementType nht()
    {
        return type;
    }

    internal void nhr(int size)
    {
        stripeSize = size;
    }

    internal void nhr(TableStyleElement source)
    {
        stripeSize = source.stripeSize;
        type = source.type;
        if (source.nhq == -1 || ReferenceEquals(Workbook, source.Workbook))
        {
            nhq = source.nhq;
            return;
        }
        nhq = Workbook.DifferentialFormats().IndexOfOrAdd(source.Workbook.DifferentialFormats()[source.nhq]);
    }
}
