/// <summary>
/// Pops two values through hbo and pushes whether the lower one is at most the top one.
/// </summary>
internal class LessOrEqualOperation : StackOperation, IStackOperation {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack) {

        double a = hbo(stack.Pop());
        double b = hbo(stack.Pop());
        stack.Push(b <= a);

    }
}
