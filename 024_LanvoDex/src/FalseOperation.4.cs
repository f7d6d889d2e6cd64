/*
 * Stack operator that consumes no operands and pushes the boolean false.
 */
using System.Collections.Generic;

internal class FalseOperation : StackOperation, IStackOperator
{
    public override void Process(Stack<object> operands)
    {
        operands.Push(false);
    }
}
