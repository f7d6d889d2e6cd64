/// <summary>
/// Pops the top two values, converts each with ejs, and pushes whether the lower value exceeds the
/// top one, so pushing 5 then 3 yields true.
/// </summary>
internal class GreaterThanOperation : StackOperation, IStackOperation {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack) {
        double a = ejs(stack.Pop());
        double b = ejs(stack.Pop());
        stack.Push(b > a);
    }
}
