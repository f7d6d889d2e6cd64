// Written from its callers (for FormulaEvaluator3.ResolveValue and FormulaEvaluator7.EvaluateNode2, INDIRECT
// over a text, and DrawingObject.GetParentGroup.RefreshLayout, a picture's linked range); the out twin FormulaEvaluator3.20.3 calls
// them IndexOfSheet and FindNamedRange.
internal partial class WorkbookContext
{
    // The position of the sheet of a name in the sheet list (the index rgm(int) takes), names compared without case as
    // FindByName compares them, or -1 when no sheet has it.
    internal int IndexOfSheet(string name)
    {
        for (int i = 0; i < sheets.Count; i++)
        {
            if (string.Compare(sheets[i].SheetName(), name, true) == 0)
            {
                return i;
            }
        }
        return -1;
    }

    // The range a defined name refers to, or null (no such name, not an area, or in another book): the name looked up
    // and turned into its range as DefinedNameCollection2.AddReference does (rft().ouo, IsValid, GetRange).
    internal CellRange6 FindNamedRange(string name)
    {
        CellRecord record = rft().ouo(name);
        if (record == null || !record.IsValid())
        {
            return null;
        }
        return record.GetRange();
    }
}
