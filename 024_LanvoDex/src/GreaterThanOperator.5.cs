using System.Collections.Generic;

internal class GreaterThanOperator : OperatorBase, IOperator
{
    /// <summary>
    /// Executes the greater than operator.
    /// </summary>
    /// <param name="stack">The stack.</param>
    public override void Execute(Stack<object> stack) {
        double A = ConvertToDouble(stack.Pop());
        double B = ConvertToDouble(stack.Pop());

        // push the comparison result
        stack.Push(B > A);
    }
}
