/// <summary>
/// Pops the top value b, then a, and pushes the boolean result of a &gt; b.
/// </summary>
internal class GreaterThanOperator : StackOperation, IEqualityOperator
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0) {
        double b = StackOperation.gug(A_0.Pop());
        double a = StackOperation.gug(A_0.Pop());
        A_0.Push(a > b);
    }
    public GreaterThanOperator() {}
}
