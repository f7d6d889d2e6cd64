// Written from its callers: the setter of an operator's left operand, which CellValueEvaluator's
// criteria match calls (twin FormulaHelpers.MatchesCriteria: Node.SetLeftChild(value, false)). The operands of this tree
// keep no link back to their operator, so attachParent has nothing to set.
internal abstract partial class ExpressionBase
{
    public void SetLeft(Operand operand, bool attachParent)
    {
        left = operand;
    }
}
