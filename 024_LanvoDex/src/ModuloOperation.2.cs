using System.Collections.Generic;

/// <summary>
/// Replaces the two top values of the stack by the remainder of their division.
/// </summary>
internal class ModuloOperation : StackOperation, IStackOperation
{
    public override void Execute(Stack<object> stack)
    {
        double divisor = ToDouble(stack.Pop());
        double dividend = ToDouble(stack.Pop());
        stack.Push(dividend % divisor);
    }
}
