// Rest of FormulaExpression (src/FormulaExpression.GetContextSheet.cs): the IRecordProperties names for members it holds under other
// names (its second rendering src/FormulaBuilder.cs has them in the same order: ReadArguments, IsErrorReference, ResolveOperands).
using System.Collections;

internal partial class FormulaExpression
{
    // The parsed values (FormulaBuilder.ReadArguments).
    public ArrayList Items()
    {
        return GetValues();
    }

    // The formula is a #REF! reference token (FormulaBuilder.IsErrorReference).
    public bool IsModified()
    {
        return HasReference();
    }

    // Called on every cell's formula objects that still hold tokens (SegmentCollection2.RenderItems):
    // FormulaBuilder.ResolveOperands, here Refresh.
    public void Dispose()
    {
        Refresh();
    }
}
