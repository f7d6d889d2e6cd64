/// <summary>
/// Pops two stack values as doubles and pushes whether the deeper one exceeds the top one.
/// </summary>
internal class GreaterThanOperation : StackOperation, IOperation {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0) {
        double a = haw(A_0.Pop());
        double b = haw(A_0.Pop());
        // With 5 pushed before 3, a is 3 and b is 5, so true is pushed.
        A_0.Push(b > a);
    }
}
