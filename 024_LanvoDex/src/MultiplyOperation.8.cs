/// <summary>
/// Replaces the top two stack values, each converted by gtz, with their product.
/// </summary>
internal class MultiplyOperation : StackOperation, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        double a = this.gtz(stack.Pop());
        double b = this.gtz(stack.Pop());
        stack.Push((b * a));
    }
}
