/*
 * Pops two values as doubles and pushes whether the deeper value is at most the top value.
 */
using System.Collections.Generic;

internal class LessOrEqualOperation : OperandConverter, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        double number = ToDouble(stack.Pop());
        double num2 = ToDouble(stack.Pop());
        stack.Push(num2 <= number);
    }
}
