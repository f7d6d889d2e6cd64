/// <summary>
/// Pops two operands, pushing their logical AND unless the first is an int, in which case it pushes
/// their bitwise AND.
/// </summary>
internal class AndOperation : OperationBase, IStackOperation {
    public override void Execute(System.Collections.Generic.Stack<object> stack) {
        // The top of the stack is the right operand, since it was pushed last.
        object second = stack.Pop();
        object first = stack.Pop();
        if (first.GetType() != typeof(int)) {
            bool left = (bool)first;
            bool right = (bool)second;
            stack.Push(left && right);
            return;
        }
        // Only the first operand's type picks this branch; for example, 6 and 3 push 2.
        int leftValue = (int)ConvertToNumber(first);
        int rightValue = (int)ConvertToNumber(second);
        stack.Push(leftValue & rightValue);
    }
}
