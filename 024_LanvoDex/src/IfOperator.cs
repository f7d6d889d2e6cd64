/// <summary>
/// Pops a procedure and then a bool condition beneath it. If the condition is true, it runs the
/// procedure on the same stack; a non-bool condition throws InvalidCastException.
/// </summary>
internal class IfOperator : OpcodeBase, IStackOperation {
    public override void Execute(System.Collections.Generic.Stack<object> stack) {
        object procedure = stack.Pop();
        object condition = stack.Pop();
        bool flag = (bool)condition;
        if (flag) {
            ((ExecutableNode)procedure).__nb17ef6d19c7a5b1ee83b907c(stack);
        }
    }
    public IfOperator() {
    }
}
