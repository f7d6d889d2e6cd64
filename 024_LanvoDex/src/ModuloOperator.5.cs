/// <summary>
/// Pops the divisor, then the dividend, and pushes b % a; pushing 7 then 3 yields 1.
/// </summary>
internal class ModuloOperator : StackOperation, IStackOperator {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack) {
        double a = gvv(stack.Pop());
        double b = gvv(stack.Pop());
        stack.Push(b % a);
    }
}
