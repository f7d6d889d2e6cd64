// Written from its callers: the chart error bar of a series (MS-XLS SerAuxErrBar, ECMA-376 c:errBars),
// the line format (StyleSource2) a SheetCell holds twice, x (PrimaryStyle) and y (SecondaryStyle). Declared nowhere under
// this name; its other rendering is CellFormulaSettings (over ElementRecord, owner CellEntry, written by SheetXmlWriter.WriteAxisPair
// WriteDataPoint line for line as SheetXmlWriter2.6 WriteFillRecord writes this one), whose members these follow.
// Callers: SheetCell, SheetXmlWriter2.2/.6 (built); ValueRangeRecord (these names), BiffSheetReader.2/.7, SheetRecordWriter.27,
// CellRecordWriter.6, SheetXmlWriter9.7.2, Worksheet2.2 (out; hashed names aokc/aokb = Kind, aokd/aoke(ValueKind11) =
// Direction, aokf/aoke(double) = Amount, aokg = IsVertical, aokh/aokb(bool) = HasCap, aokj/aokb(IRecordProperties) =
// PlusValues, aokl/aoke(IRecordProperties) = MinusValues, aoke() = Elements, aokk() = Owner); the copy keeps the
// name SheetCell.CopyFrom calls, aokb(CellSource).
// Kind is CellKind2 as its callers name it (Custom, Fixed, Percentage, StandardDeviation, StandardError: no such members
// there); Direction is ErrorBarSide (the callers' ValueKind11, written from its callers).
internal class CellSource : StyleSource2
{
    private SheetCell owner;

    private bool vertical;

    private CellKind2 kind;

    private ErrorBarSide direction;

    private double amount;

    private bool hasCap = true;

    private IRecordProperties plusValues;

    private IRecordProperties minusValues;

    private StyleFormat elements;

    internal CellSource(SheetCell cell, bool vertical)
        : base(cell.SheetRows().Owner(), cell)
    {
        owner = cell;
        this.vertical = vertical;
    }

    internal SheetCell Owner()
    {
        return owner;
    }

    internal bool IsVertical()
    {
        return vertical;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CellKind2 Kind()
    {
        return kind;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Kind(CellKind2 value)
    {
        kind = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ErrorBarSide Direction()
    {
        return direction;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Direction(ErrorBarSide value)
    {
        direction = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double Amount()
    {
        return amount;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Amount(double value)
    {
        amount = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool HasCap()
    {
        return hasCap;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void HasCap(bool value)
    {
        hasCap = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IRecordProperties PlusValues()
    {
        return plusValues;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void PlusValues(IRecordProperties value)
    {
        plusValues = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IRecordProperties MinusValues()
    {
        return minusValues;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void MinusValues(IRecordProperties value)
    {
        minusValues = value;
    }

    // the copy (CellFormulaSettings.CopyFrom) under the name SheetCell.CopyFrom calls it by
    internal void aokb(CellSource source)
    {
        CopyFrom(source);
        kind = source.kind;
        amount = source.amount;
        direction = source.direction;
        plusValues = source.plusValues;
        minusValues = source.minusValues;
        hasCap = source.hasCap;
        vertical = source.vertical;
        if (source.elements != null)
        {
            elements = new StyleFormat(owner.SheetRows().Owner(), this, ConnectorKind.Style);
            elements.CopyFrom(source.elements);
        }
    }

    internal StyleFormat Elements
    {
        get
        {
            if (elements == null)
            {
                elements = new StyleFormat(owner.SheetRows().Owner(), this, ConnectorKind.Style);
            }
            return elements;
        }
    }
}
