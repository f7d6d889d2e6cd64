/// <summary>
/// Pops two values and pushes a boxed true when the top value's Equals rejects the value beneath
/// it.
/// </summary>
internal class NotEqualsOp : StackOperation
    , IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0)
    {
        A_0.Push((object)!A_0.Pop().Equals(A_0.Pop()));
    }
}
