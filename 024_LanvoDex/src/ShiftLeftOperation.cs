/// <summary>
/// Pops a shift count, then a value, and pushes the value shifted by that count.
/// </summary>
internal class ShiftLeftOperation : StackOperation, IStackOperator {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> A_0) {
        int num = (int)gvv(A_0.Pop());
        int num2 = (int)gvv(A_0.Pop());
        if (num > 0)
        {
            A_0.Push(num2 >> num);
            return;
        }
        // A zero or negative count shifts left by its magnitude; for example, a count of -2 turns
        // 3 into 12.
        A_0.Push(num2 << -num);
    }
}
