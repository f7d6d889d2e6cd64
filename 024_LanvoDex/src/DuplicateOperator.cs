/*
 * Pops the top stack value and pushes it twice, which grows the stack by one.
 */
using System.Collections.Generic;

internal class DuplicateOperator : StackOperation, IStackConsumer
{
    public override void Execute(Stack<object> parameters)
    {
        object operand = parameters.Pop();

        parameters.Push(operand);
        parameters.Push(operand);
    }
}
