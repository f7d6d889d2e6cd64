/// <summary>
/// Pops two values and pushes whether the first popped equals the second by its Equals; fewer than
/// two items or a null top value throws.
/// </summary>
internal class EqualityStackOperation : OperatorBase, IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(
        System.Collections.Generic.Stack<object> stack
    )
    {
        object value1 = stack.Pop();
        object value2 = stack.Pop();
        bool value = value1.Equals(value2);

        stack.Push(value);
    }
}
