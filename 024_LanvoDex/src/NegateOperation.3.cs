/*
 * Pops one operand, converts it with NumberFunction, and pushes its negation.
 */
using System.Collections.Generic;

internal class NegateOperation : StackOperation, IStackOperator
{
    public override void Process(Stack<object> operands)
    {
        operands.Push(-NumberFunction(operands.Pop()));
    }
}
