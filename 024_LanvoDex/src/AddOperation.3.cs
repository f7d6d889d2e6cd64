/*
 * Pops two values as numbers and pushes their sum back onto the same stack.
 */
using System.Collections.Generic;

internal class AddOperation : StackOperation, IStackOperation
{
    public override void Evaluate(Stack<object> stack)
    {
        // The top value is popped first, so the sum is second-from-top plus top.
        double operandA = ConvertToNumeric(stack.Pop());
        double operandB = ConvertToNumeric(stack.Pop());
        stack.Push(operandB + operandA);
    }
}
