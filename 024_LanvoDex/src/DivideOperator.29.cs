using System.Collections.Generic;

internal class DivideOperator : OperationBase, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        // The top value is the divisor, so pushing 6 then 3 yields 2.
        double divisor = ToDouble(stack.Pop());
        double dividend = ToDouble(stack.Pop());
        stack.Push(dividend / divisor);
    }

    public DivideOperator()
    {
    }
}
