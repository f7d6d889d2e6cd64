/*
 * Pops one operand, passes it through gwf, and pushes the negated result.
 */
using System.Collections.Generic;

internal class NegateOperator : OperatorBase, IOperator
{
    #region Method

    public override void Execute(Stack<object> stack)
    {
        stack.Push(-gwf(stack.Pop()));
    }
    #endregion
}
