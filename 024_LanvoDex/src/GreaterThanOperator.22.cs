using System.Collections.Generic; 

/// <summary>
/// Represents gt operator.
/// </summary>
internal class GreaterThanOperator : FunctionBase, IFunctionOperator
{
	/// <summary>
	/// Execute the current operator.
	/// </summary>
	/// <param name="stack">Operand stack.</param>
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        double right = eod(stack.Pop());
        double left = eod(stack.Pop());
        stack.Push(left > right);
    }
}
