// Class held by no folder: a table style (name, pivot/table flags, and the format and stripe size of each
// table element), written from its callers (NamedItemCollection3, the built-in style factories and the
// style record reader). The factories set an element under several names (AddStyle, SetElement,
// SetElementFormat, UpdateMember, ldl); all of them store the same thing.
using System.Collections;

internal class TableStyle
{
    private NamedItemCollection3 owner;
    private string name;
    private bool isPivot;
    private bool isTable = true;
    private StyleCollection2 elements;
    private Hashtable formats = new Hashtable();
    private Hashtable stripeSizes = new Hashtable();

    internal TableStyle(NamedItemCollection3 owner, string name)
    {
        this.owner = owner;
        this.name = name;
    }

    internal NamedItemCollection3 Owner
    {
        get { return owner; }
    }

    // Style name.
    internal string ldm()
    {
        return name;
    }

    // Flag fIsPivot of the table style record (bit 0x2).
    internal void ldl(bool value)
    {
        isPivot = value;
    }

    // Flag fIsTable of the table style record (bit 0x4).
    internal void ldk(bool value)
    {
        isTable = value;
    }

    internal void ldl(StyleCollection2 value)
    {
        elements = value;
    }

    internal StyleCollection2 ldn()
    {
        return elements;
    }

    internal void ldl(TableStyleElementType type, int stripeSize, CellFormat7 format)
    {
        formats[type] = format;
        stripeSizes[type] = stripeSize;
    }

    internal void AddStyle(TableStyleElementType type, int stripeSize, CellFormat7 format)
    {
        ldl(type, stripeSize, format);
    }

    internal void SetElement(TableStyleElementType type, int stripeSize, CellFormat7 format)
    {
        ldl(type, stripeSize, format);
    }

    internal void SetElementFormat(TableStyleElementType type, int stripeSize, CellFormat7 format)
    {
        ldl(type, stripeSize, format);
    }

    internal void UpdateMember(TableStyleElementType type, int stripeSize, CellFormat7 format)
    {
        ldl(type, stripeSize, format);
    }
}
