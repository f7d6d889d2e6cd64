/*
 * Pushes the boolean false onto the operand stack without reading it.
 */
using System.Collections.Generic;

internal class PushFalseOperator : OperationBase, IStackOperation
{

    public override void Execute(Stack<object> stack)
    {
        stack.Push(false);
    }
}
