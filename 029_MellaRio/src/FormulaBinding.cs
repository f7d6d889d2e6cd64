/// <summary>
/// Adds no members of its own; it is an ExternName built from the same factory, parent, record and
/// index.
/// </summary>
internal class FormulaBinding : ExternName
{
    internal FormulaBinding(ExcelObjectFactory factory, object parent, ExternNameRecord record, int index)
        : base(factory, parent, record, index)
    {
    }
}
