/// <summary>
/// Replaces the top stack value with the boxed result of passing it to gvw.
/// </summary>
internal class UnaryFunctionOp : StackOperation
    , IStackOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0)
    {
        A_0.Push((object)gvw(A_0.Pop()));
    }
}
