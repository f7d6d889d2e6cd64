/*
 * Pops two operands and pushes the lower one divided by the top one, so pushing 6 and then 3
 * leaves 2 on the stack.
 */
using System.Collections.Generic;

#pragma warning disable

///
///The class implement the division operator.
///
internal class DivOperator : StackOperationBase, IUndoStack
{
    #region IUndoStack Members

    public override void Execute(Stack<object> opcodeStack)
    {
        double d1 = ToDouble(opcodeStack.Pop());
        double d2 = ToDouble(opcodeStack.Pop());

        opcodeStack.Push(d2 / d1);
    }

    #endregion
}
