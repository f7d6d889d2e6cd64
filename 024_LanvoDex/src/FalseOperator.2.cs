/*
 * Pushes the boolean false onto the operand stack when executed.
 */
using System.Collections.Generic;

internal class FalseOperator : OperatorBase, IOperator
{
    #region Method

    public override void Execute(Stack<object> stack)
    {
        stack.Push(false);
    }
    #endregion
}
