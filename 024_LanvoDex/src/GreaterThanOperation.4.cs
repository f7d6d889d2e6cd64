/// <summary>
/// Pops two stack values, converts each to double, and pushes whether the earlier-pushed value
/// exceeds the later.
/// </summary>
internal class GreaterThanOperation : StackOperation, IStackOperation {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0) {
        double a = hcq(A_0.Pop());
        double b = hcq(A_0.Pop());
        // Operand order matters: after pushing 3 then 2, a is 2 and b is 3, giving true.
        A_0.Push(b > a);
    }
    public GreaterThanOperation() {
    }
}
