/// <summary>
/// Replaces the top stack value with the double that hbo returns for it.
/// </summary>
internal class ToNumberOperation : StackOperation, IStackOperation {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack) {

        stack.Push(hbo(stack.Pop()));

    }


}
