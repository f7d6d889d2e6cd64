// Written from its callers (for the range, cell, formula and sheet writers that name the cell Cell3, the
// second rendering of Cell, which is out): the names that rendering gives to Cell's members. Each forwards to the member whose
// body is the twin's (Cell3.N.cs <-> Cell.N.cs, the B value holder ResourceEntry being Entry2).
using System;

internal partial class Cell
{
    // The cell store that holds the cell (Cell3: its Workbook field).
    internal Allocator Workbook2()
    {
        return Context();
    }

    public Worksheet2 Sheet()
    {
        return Worksheet();
    }

    // The cell's own format index (Cell3: Position, -1 for none).
    internal int Position
    {
        get { return CompareResult; }
        set { CompareResult = value; }
    }

    internal int StyleIndex()
    {
        return GetState();
    }

    internal void SetXfIndex(int index)
    {
        SetState(index);
    }

    public void SetInt(int value)
    {
        SetInteger(value);
    }

    internal bool IsEmpty()
    {
        return IsEmptyString();
    }

    internal void ResolveValue()
    {
        DetachFromSheet();
    }

    public int GetRow()
    {
        return Row();
    }

    public int GetColumn()
    {
        return Column();
    }

    public DateTime AsDateTime()
    {
        return DateValue();
    }

    public void SetText(string text, bool parse, bool applyFormat)
    {
        SetTextValue(text, parse, applyFormat);
    }

    public void SetText(string text)
    {
        Text(text);
    }

    // The value kind: ValueKind8 and CellType2 give Blank..String the same numbers (1000 up), Other being Unknown (1008).
    public CellType2 ValueType()
    {
        return (CellType2)ValueKind();
    }

    public bool HasFormula()
    {
        return IsRecord();
    }

    public string GetDisplayText()
    {
        return DisplayText();
    }

    public int ConvertToInt()
    {
        return ToInt32Checked();
    }

    public double ConvertToDouble()
    {
        return ToDouble();
    }

    internal bool ResolveBool()
    {
        return ToBoolean();
    }

    public string GetText()
    {
        return Text();
    }

    internal byte[] GetData()
    {
        return RawData();
    }

    internal bool HasSharedFormula()
    {
        return HasData();
    }

    internal bool IsLinked()
    {
        return IsDirty();
    }

    internal bool IsFormula2()
    {
        return IsFormula();
    }

    public object Value2()
    {
        return ComputedValue();
    }

    public void Value2(object value)
    {
        SetComputedValue(value);
    }

    internal object GetValue2()
    {
        return Content();
    }

    internal void Allocate(Cell source)
    {
        Assign(source);
    }

    internal void LinkFrom(Cell source)
    {
        Attach(source);
    }

    internal void MergeFrom(Cell source)
    {
        Merge(source);
    }

    internal void AssignValue(object value)
    {
        Bind(value);
    }

    internal CellFormat7 NewNode()
    {
        return CreateCellRange();
    }
}
