/// <summary>
/// Replaces the top stack value with e raised to that value.
/// </summary>
internal class ExpOperation : OperatorBase, IOperator
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        // The result goes back on the stack as a boxed double; Pop on an empty stack throws.
        stack.Push((object)System.Math.Exp(gwf(stack.Pop())));
    }
    public ExpOperation()
    {
    }
}
