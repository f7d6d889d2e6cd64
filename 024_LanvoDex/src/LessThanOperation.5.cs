/*
 * Pops two numbers and pushes whether the deeper one is smaller.
 */
using System.Collections.Generic;

internal class LessThanOperation : StackOperation, IStackOperator
{
    public override void Process(Stack<object> operands)
    {
        double a = NumberFunction(operands.Pop());
        double b = NumberFunction(operands.Pop());
        // With 2 then 5 pushed, a is 5, b is 2, result true.
        operands.Push(b < a);
    }
}
