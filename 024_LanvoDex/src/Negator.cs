/// <summary>
/// Pops one operand and pushes its negation: the bitwise complement for an int (5 becomes -6),
/// otherwise the logical NOT of a bool.
/// </summary>
internal class Negator : OperatorBase, IStackOperation {
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack) {
        object operand = stack.Pop();
        int number;
        if (operand.GetType() == typeof(int)) {
            number = (int)esg(operand);
            stack.Push(~number);
            return;
        }
        bool flag = (bool)operand;
        stack.Push(!flag);
    }
}
