// Written from its callers: the chart area's default text (MS-XLS the DefaultText/Text pair the chart
// writes first, ECMA-376 c:chartSpace/c:txPr), a LayerState the chart (SheetModel) makes and returns as Filter() (A code
// prw()). Declared nowhere under this name; its members are LayerState's (plz() = IsEnabled(), as ShapeFormat2.2 reads it;
// __n19581e27de7ced00ff1ce50b() = BuildContent(), as ShapeFormat2.2 copies it; pmr() = ResolveContent(), as
// SheetXmlWriter2.6 compares it), apart from ReferenceIndex, the font reference SheetModel.CollectFilterFonts clears
// (-1: none). Callers: Worksheet2.2 (SheetModel), Coordinate2, ShapeFormat2.2, SheetXmlWriter2.4/.6, SheetRecordWriter.27.
// Its constructor takes Worksheet2 as LayerState's does until SheetModel (Worksheet2.2.cs) is built.
internal class AxisInfo : LayerState
{
    private int referenceIndex = -1;

    internal AxisInfo(Worksheet2 sheet)
      : base(sheet)
    {
    }

    internal int ReferenceIndex
    {
        get { return referenceIndex; }
        set { referenceIndex = value; }
    }
}
