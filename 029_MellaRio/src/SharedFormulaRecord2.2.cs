/// <summary>
/// Record of kind SharedFormula that pairs its base CellStyle9 state with a Worksheet2 given at
/// construction, exposed by both FormulaSource and SourceFormula. CopyFrom copies the base state
/// first, then has the worksheet copy the source's worksheet through pqn.
/// </summary>
internal class SharedFormulaRecord2 : CellStyle9
{
    private Worksheet2 m_sheet;

    internal SharedFormulaRecord2(SheetContext2 book, Worksheet2 sheet)
        : base(book, RecordKind.SharedFormula, (object)book)
    {
        m_sheet = sheet;
    }

    internal Worksheet2 FormulaSource
    {
        get
        {
            return m_sheet;
        }
    }

    public Worksheet2 SourceFormula
    {
        get
        {
            return m_sheet;
        }
    }

    internal void CopyFrom(SharedFormulaRecord2 source, CopyOptions options)
    {
        CopyFrom((CellStyle9)source, options);
        m_sheet.pqn(source.m_sheet, options);
    }
}
